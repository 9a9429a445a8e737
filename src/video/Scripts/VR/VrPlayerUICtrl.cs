/*
 * Drives a VR overlay for the player that appears when the user looks down and hides after a
 * delay, forwarding button presses through BasePlayerUI events. SwitchUI builds the video or
 * picture panel by path lookup, and the resume and end panels are built the first time they are
 * shown. Update runs a state machine: HIDE becomes READY once the view rises above horizontal.
 * READY shows the panel when looking at least 5° below horizontal after the mTime cooldown.
 * SHOWING schedules a hide after mShowTime and moves to COUNT_DOWN. A raycast hit during
 * COUNT_DOWN cancels the hide and returns to SHOWING, which reschedules it.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using Media;

public class VrPlayerUIContrl : BasePlayerUI
{

    Vector3 mMainCameraForward;
    Camera mCamera;

    MEDIA_TYPE mMediaType;
    /// <summary>
    /// Seconds the panel stays visible without a raycast hit.
    /// </summary>
    private float mShowTime = 3f;


    VR_MODE_UI_STATE mShowState = VR_MODE_UI_STATE.READY;

    Transform mVrModePanelTrans = null;    // vr 模式uI面板
    VRVideoSlider mVRVideoSlider = null;    // 视频的拖拉的进度条
    Button mPlayVideoBtn = null;    // 开始
    Button mPauseVideoBtn = null;    // 暂停
    Button mExitVideoBtn = null; // 退出
    Button mAddVolumBtn = null;    // 音量 +
    Button mReduceVolumBtn = null;    // 音量 -

    Text mPassedTimeText = null;    //播放过的时间


    Transform mVrModePicPanelTrans = null;    // vr 模式图片uI面板
    Button mExitPicBtn = null;    // 图片退出

    Transform mVrVideoContinuePlayTrans;            //继续播放 面板
    Button mVrVideoContinuePlayBtn = null;          //继续播放按钮
    Text mVrVideoContinuePlayTips = null;           //继续播放 提示文本

    Transform mVrVideoPlayEndTrans = null;      //播放结束
    Button mVrVideoRePlayBtn = null;           //重播按钮

    /// <summary>
    /// Cooldown in seconds before the panel may show. It counts down every frame and is reset to 2
    /// on hide and to 3 on replay.
    /// </summary>
    float mTime = 2f;
    PlayBtnState mPlayBtnState = PlayBtnState.e_Play;

    /// <summary>
    /// Resume-prompt callback. It is cleared after it is invoked once.
    /// </summary>
    Action<bool> mCallback;


    /// <summary>
    /// If no camera is found, Update returns at once and the overlay never appears.
    /// </summary>
    void Start()
    {
        mCamera = SDKAdapter.GetIntance.GetCurrntCamera();
        if (mCamera != null)
        {
            mMainCameraForward = mCamera.transform.forward;
        }
    }

    /// <summary>
    /// All controls are found under Vr_Video_Panel. The slider's second event has its listeners
    /// cleared and is then forwarded to videoProgressDragEvent, so clicks and drag ends report a
    /// 0–1 fraction.
    /// </summary>
    void InitVideoUI()
    {
        this.mVrModePanelTrans = this.transform.Find("Vr_Video_Panel");
        this.mVRVideoSlider = this.transform.Find("Vr_Video_Panel/Slider").GetComponent<VRVideoSlider>();
        this.mPlayVideoBtn = this.transform.Find("Vr_Video_Panel/Button_Play").GetComponent<Button>();
        this.mPauseVideoBtn = this.transform.Find("Vr_Video_Panel/Button_Pause").GetComponent<Button>();
        this.mExitVideoBtn = this.transform.Find("Vr_Video_Panel/Button_Exit").GetComponent<Button>();
        this.mAddVolumBtn = this.transform.Find("Vr_Video_Panel/Button_Add_Volum").GetComponent<Button>();
        this.mReduceVolumBtn = this.transform.Find("Vr_Video_Panel/Button_Reduce_Volum").GetComponent<Button>();
        this.mPassedTimeText = this.transform.Find("Vr_Video_Panel/Slider/Handle Slide Area/Handle/bg/Text_time").GetComponent<Text>();
        this.mPassedTimeText.text = this.FormatLeftTime(0);

        UIEventListener.Get(this.mPlayVideoBtn.gameObject).OnClickCallBack = OnPlayVideo;
        UIEventListener.Get(this.mPauseVideoBtn.gameObject).OnClickCallBack = OnPauseVideo;
        UIEventListener.Get(this.mExitVideoBtn.gameObject).OnClickCallBack = OnExitPlayer;
        UIEventListener.Get(this.mAddVolumBtn.gameObject).OnClickCallBack = OnAddVolum;
        UIEventListener.Get(this.mReduceVolumBtn.gameObject).OnClickCallBack = OnReduceVolum;
        SingleInstance<EventDispatchManager>.GetInstance().AddEventListener(EventEnum.RAY_CAST_HIT, RaycastHitEvent);
        this.mVRVideoSlider.value2 = 0;
        this.mVRVideoSlider.value = 0;
        this.mVRVideoSlider.onValueChanged2.RemoveAllListeners();
        this.mVRVideoSlider.onValueChanged2.AddListener((float value) =>
        {
            if (videoProgressDragEvent != null)
            {
                videoProgressDragEvent(value);
            }
        });

        Logger.Log(" InitVideoUI finish ");
    }

    /// <summary>
    /// Reuses mVrModePanelTrans for the picture panel, so the show and hide logic works unchanged.
    /// </summary>
    void InitPicUI()
    {
        this.mVrModePanelTrans = this.transform.Find("Vr_Pic_Panel");
        this.mExitPicBtn = this.transform.Find("Vr_Pic_Panel/Button_Exit").GetComponent<Button>();
        UIEventListener.Get(this.mExitPicBtn.gameObject).OnClickCallBack = OnExitPlayer;
        SingleInstance<EventDispatchManager>.GetInstance().AddEventListener(EventEnum.RAY_CAST_HIT, RaycastHitEvent);
    }

    /// <summary>
    /// Only the continue button is wired, so this class only ever calls the callback with true.
    /// </summary>
    void InitContinuePlayUI()
    {
        this.mVrVideoContinuePlayTrans = this.transform.Find("Vr_Video_ContinuePlay_Panel");
        this.mVrVideoContinuePlayBtn = this.transform.Find("Vr_Video_ContinuePlay_Panel/Button_Continue").GetComponent<Button>();
        this.mVrVideoContinuePlayTips = this.transform.Find("Vr_Video_ContinuePlay_Panel/Text_tips").GetComponent<Text>();
        UIEventListener.Get(this.mVrVideoContinuePlayBtn.gameObject).OnClickCallBack = OnContinuePlayVideo;



    }

    void InitReplayUI()
    {
        this.mVrVideoPlayEndTrans = this.transform.Find("Vr_Play_End_Panel");
        this.mVrVideoRePlayBtn = this.transform.Find("Vr_Play_End_Panel/Button_Replay_bg").GetComponent<Button>();
        UIEventListener.Get(this.mVrVideoRePlayBtn.gameObject).OnClickCallBack = OnReplayEvent;
        Logger.Log(" InitReplayUI finish ");
    }

    void Update()
    {
        if (mCamera == null)
        {
            return;
        }

        mMainCameraForward = mCamera.transform.forward;

        mTime -= Time.deltaTime;

        if (mShowState == VR_MODE_UI_STATE.HIDE)
        {
            // An angle to world up below 90° means looking above horizontal.
            float lookUpdownAngle = Vector3.Angle(mCamera.transform.forward, Vector3.up);

            if (lookUpdownAngle < 90f)
            {
                mShowState = VR_MODE_UI_STATE.READY;
            }
        }

        if (mShowState == VR_MODE_UI_STATE.READY)
        {
            float lookUpdownAngle = Vector3.Angle(mCamera.transform.forward, Vector3.up);
            // Above 95° means at least 5° below horizontal.
            if (lookUpdownAngle > 95f && mTime <= 0)
            {
                StartCoroutine(ShowVrModeUIPanel());
            }
        }
        else if (mShowState == VR_MODE_UI_STATE.SHOWING)
        {
            // Invoke runs once per showing because the state moves to COUNT_DOWN straight away.
            Invoke("HideVrModeUIPanel", mShowTime);
            mShowState = VR_MODE_UI_STATE.COUNT_DOWN;
        }
    }
    /// <summary>
    /// Keeps the panel open while the pointer ray hits something; the SHOWING state makes Update
    /// schedule a fresh hide.
    /// </summary>
    void RaycastHitEvent(EventParams param)
    {
        if (mShowState == VR_MODE_UI_STATE.COUNT_DOWN)
        {
            mShowState = VR_MODE_UI_STATE.SHOWING;
            CancelInvoke("HideVrModeUIPanel");
        }
    }

    void UpdatePosition()
    {
        transform.position = CaculatePositon(3f);
        // Places the panel 3 units along the camera's forward direction, rotated along the line
        // from the camera to the panel.
        transform.rotation = Quaternion.LookRotation(transform.position - mCamera.transform.position);
    }

    Vector3 CaculatePositon(float radius)
    {
        return mCamera.transform.position + mMainCameraForward.normalized * radius;
    }

    /// <summary>
    /// Sets a 3 s cooldown before the overlay can reappear, requests a replay and hides the end
    /// panel.
    /// </summary>
    void OnReplayEvent(GameObject go)
    {
        mTime = 3f;

        if (playStateChangeEvent != null)
        {
            playStateChangeEvent(PlayStateEnum.e_Replay);
        }
        this.mVrVideoPlayEndTrans.gameObject.SetActive(false);
    }


    void OnContinuePlayVideo(GameObject go)
    {
        if (mCallback != null)
        {
            mCallback(true);
        }

        mCallback = null;
        mVrVideoContinuePlayTrans.gameObject.SetActive(false);
    }

    void OnPlayVideo(GameObject go)
    {
        if (playStateChangeEvent != null)
        {
            playStateChangeEvent(PlayStateEnum.e_Play);
        }
    }
    void OnPauseVideo(GameObject go)
    {
        if (playStateChangeEvent != null)
        {
            playStateChangeEvent(PlayStateEnum.e_Pause);
        }
        mPlayBtnState = PlayBtnState.e_Pause;

    }



    void OnExitPlayer(GameObject go)
    {
        Application.Quit();
    }

    void OnAddVolum(GameObject go)
    {
        if (volumeAdjustMentEvent != null) volumeAdjustMentEvent(5);
    }
    void OnReduceVolum(GameObject go)
    {
        if (volumeAdjustMentEvent != null) volumeAdjustMentEvent(-5);
    }

    /// <summary>
    /// Does nothing while the end panel is visible. It positions the panel, waits for the end of
    /// the frame, then shows it and enters SHOWING.
    /// </summary>
    IEnumerator ShowVrModeUIPanel()
    {
        if (this.mVrVideoPlayEndTrans != null && this.mVrVideoPlayEndTrans.gameObject.activeSelf)
        {
            yield break;
        }

        UpdatePosition();
        yield return new WaitForEndOfFrame();
        mVrModePanelTrans.gameObject.SetActive(true);
        mShowState = VR_MODE_UI_STATE.SHOWING;

    }

    void HideVrModeUIPanel()
    {
        if (mVrModePanelTrans != null)
        {
            mVrModePanelTrans.gameObject.SetActive(false);
        }

        mTime = 2f;
        mShowState = VR_MODE_UI_STATE.HIDE;
    }

    void InitUIType(MEDIA_TYPE type)
    {
        switch (type)
        {
            case MEDIA_TYPE.PICTURE:
                InitPicUI();
                break;
            case MEDIA_TYPE.VIDEO:
                InitVideoUI();
                break;
        }
    }

    public override void UpdateVideoSliderPrecent(int current, int total)
    {
        // Times are in milliseconds, so 30000 of 120000 gives 0.25. A total of 0 gives a
        // non-finite float rather than an exception.
        if (this.mVRVideoSlider != null) this.mVRVideoSlider.value2 = current / (float)total;
        if (this.mPassedTimeText != null) this.mPassedTimeText.text = FormatLeftTime(current);
    }

    public override void UpdateVideoBufferPrecent(float precent)
    {
        if (this.mVRVideoSlider != null) this.mVRVideoSlider.UpdateBufferRect(precent);
    }

    public override void UpdateVolumePrecent(float precent)
    {

    }
    /// <summary>
    /// Hides the overlay first, which also resets its cooldown, and builds the end panel on first
    /// use.
    /// </summary>
    public override void ShowVideoEndPanel()
    {
        HideVrModeUIPanel();
        if (this.mVrVideoPlayEndTrans == null)
        {
            InitReplayUI();
        }

        this.mVrVideoPlayEndTrans.gameObject.SetActive(true);
    }
    /// <summary>
    /// Builds the panel on first use. A new callback replaces any earlier one.
    /// </summary>
    public override void ShowVideoContinuePanel(string message, Action<bool> callback)
    {
        if (mVrVideoContinuePlayTrans == null)
        {
            InitContinuePlayUI();
        }

        mVrVideoContinuePlayTrans.gameObject.SetActive(true);

        mCallback = callback;

        mVrVideoContinuePlayTips.text = message;
    }
    /// <summary>
    /// Swaps the play and pause buttons. Replay leaves them unchanged. InitVideoUI must have run,
    /// since the buttons are used without checks.
    /// </summary>
    public override void ChangePlayStates(PlayStateEnum state)
    {
        Logger.Log(" ChangePlayStates --- " + state.ToString());
        if (state == PlayStateEnum.e_Pause)
        {
            this.mPlayVideoBtn.gameObject.SetActive(true);
            this.mPauseVideoBtn.gameObject.SetActive(false);
        }
        else if (state == PlayStateEnum.e_Play)
        {
            this.mPauseVideoBtn.gameObject.SetActive(true);
            this.mPlayVideoBtn.gameObject.SetActive(false);
        }
    }

    public override void SetMediaName(string mediaName)
    {
    }

    public override void ChangeBufferSliderState(bool isOpen)
    {
        if (this.mVRVideoSlider != null) this.mVRVideoSlider.ChangeBufferRectState(isOpen);
        Logger.Log(" ChangeBufferSliderState --- "+isOpen);
    }
    public override void SwitchUI(MEDIA_TYPE type)
    {
        InitUIType(type);
    }

    public override void UpdateSoundOn_OffState(bool b)
    {
        
    }
}
