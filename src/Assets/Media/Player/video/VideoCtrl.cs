/*
 * Plays a video through a VLC media player and copies its decoded frames into a shared texture
 * handed to mProjectee, while relaying progress, buffering, volume and caption state to a
 * BasePlayerUI. InitUIContrl must run before PlayMedia, which stores the MediaInfo and calls Init.
 * Init creates the player, starts playback directly or after a resume prompt, wires VLC and UI
 * events, and starts the progress, caption and volume coroutines. VLC callbacks only update fields
 * (m_iPassedTime, m_BufferingPercent, playerIsEnd), and those coroutines poll the fields. The same
 * file defines VRVideoSlider, a slider that holds back visual updates while dragged and reports
 * clicks and drag ends through a second event.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Media;
using Vlc.DotNet.Core;

public class VideoCtrl : BaseCtrl,IPlayer
{
    /// <summary>
    /// Created in Init and stopped and disposed in OnDestroy.
    /// </summary>
    VlcMediaPlayer mVlcMediaPlayer = null;
    Media.BasePlayerUI m_UICtrl = null;

    public GameObject uiPart;

    MediaInfo m_info;
    /// <summary>
    /// The fixed frame size is given to the VLC renderer and also drives the texture size and the
    /// row flipping. One RGB24 frame is 2800 × 1400 × 3 = 11,760,000 bytes.
    /// </summary>
    static int defaultWidth = 2800;
    static int defaultHeight = 1400;

    /// <summary>
    /// Static, so it is shared by every instance. Start destroys the earlier texture before
    /// creating its own.
    /// </summary>
    private static Texture2D mCurrentTexture = null;

    private bool mHasCaption = false;                    //视频是否有字幕文件；
    private Coroutine mCaptionCor = null;    //字幕协程
    private Coroutine updateCoroutine = null;

    /// <summary>
    /// Volume to restore when sound is switched back on. Muting overwrites it with the player's
    /// current volume.
    /// </summary>
    int m_PreVolume;                       //离上一次的音量
    /// <summary>
    /// Playback position as a 0–1 fraction. It is saved on pause, restored on play and set by a
    /// seek.
    /// </summary>
    float mPosition = 0.0f; // Position of last frame that we decoded
    bool playerIsEnd;
    /// <summary>
    /// Playback time in milliseconds, written by TimeChanged and by seeks. The progress and caption
    /// coroutines read it.
    /// </summary>
    int m_iPassedTime = 0;
    /// <summary>
    /// Buffering as a 0–1 fraction, derived in OnBuffering.
    /// </summary>
    float m_BufferingPercent = 0;

    void Awake()
    {
    }


    void Start()
    {
        if (mCurrentTexture != null)
            Destroy(mCurrentTexture);
        mCurrentTexture = new Texture2D(defaultWidth, defaultHeight, TextureFormat.RGB24, false);
    }

    /// <summary>
    /// Must be called before PlayMedia, because Init uses m_UICtrl straight away.
    /// </summary>
    public void InitUIContrl(BasePlayerUI uiContrl)
    {
        m_UICtrl = uiContrl;
    }

    public void PlayMedia(MediaInfo info)
    {
        m_info = info;
        base.PlayMedia(info);
        Init();
    }

    /// <summary>
    /// The UI is switched to video mode first. The player is sized and initialised before any media
    /// is set on it.
    /// </summary>
    private void Init()
    {
        m_UICtrl.SwitchUI(MEDIA_TYPE.VIDEO);

        mVlcMediaPlayer = new VlcMediaPlayer(GetVlcControlNeedLibDirectory());
        mVlcMediaPlayer.Width = defaultWidth;
        mVlcMediaPlayer.Height = defaultHeight;
        mVlcMediaPlayer.Init();

        // A zero saved time plays from the start. Otherwise no media is set until the resume
        // panel's callback runs, but the events and coroutines below are started in either case.
        if (m_info.passedTime.Equals(0))
        {
            mVlcMediaPlayer.SetMedia(new Uri(m_info.path));
            mVlcMediaPlayer.Play();
        }
        else
        {
            string timeStr = Common.Globle.ParseVideoTime(m_info.passedTime);
            string message = "您上次观看的视频进度为：\n" + timeStr;
            m_UICtrl.ShowVideoContinuePanel(message, (bool yesOrNo) => { 
            
                Debug.Log("yesOrNo:"+yesOrNo);
                if (yesOrNo)
                {
                    Debug.Log("Player continue play!");
                    mVlcMediaPlayer.SetMedia(new Uri(m_info.path));
                    // Seeks to position 0 and then to the saved time. LazySeekTo waits one frame
                    // before calling Play.
                    StartCoroutine(LazySeekTo(0, m_info.passedTime));
                }
                else
                {
                    mVlcMediaPlayer.SetMedia(new Uri(m_info.path));
                    mVlcMediaPlayer.Play();
                }
            });
        }

        RegisterEvents();
        updateCoroutine = StartCoroutine(UpdatePlayProgress());
        // Captions are polled only if InitCaption reports a caption file for this path.
        mHasCaption = CaptionController.Instance.InitCaption(m_info.path);
        if (mHasCaption)
            UpdateCapiton();

        m_UICtrl.SetMediaName(m_info.name);

        StartCoroutine(InitVolume());
    }

    /// <summary>
    /// Waits 0.2 s so the player is initialised first, then applies the saved volume (80 when none
    /// is stored) and the saved mute flag. On the unmuted path, OnVolumeChanged applies and saves
    /// the volume, and OnSoundSwitch(false) then restores m_PreVolume, which holds the same value.
    /// </summary>
    private  IEnumerator InitVolume()
    {
        //等待初始化完成后再初始化声音状态
        yield return new WaitForSeconds(0.2f);
        bool soundOff = false;
        if (PlayerPrefs.HasKey("SoundOff") && PlayerPrefs.GetInt("SoundOff") == 1)
        {
            soundOff = true;
        }
        Logger.LogWarning("sound off " + PlayerPrefs.GetInt("SoundOff"));

        m_PreVolume = PlayerPrefs.HasKey("volume") ? PlayerPrefs.GetInt("volume") : 80;

        if (soundOff)
        {
            m_UICtrl.UpdateVolumePrecent(m_PreVolume);
            // The volume is set before muting so that OnSoundSwitch(true) records this value as
            // m_PreVolume rather than the player's default.
            mVlcMediaPlayer.Audio.Volume = m_PreVolume;
            OnSoundSwitch(true);
        }
        else
        {
            OnVolumeChanged(m_PreVolume);
            OnSoundSwitch(false);
        }
    }

    void OnDestroy()
    {
        if (PlayerPrefs.HasKey("volume"))
        {
            mVlcMediaPlayer.Audio.Volume = PlayerPrefs.GetInt("volume");
        }

        // Handlers are detached before the player is stopped and disposed, so no VLC or UI
        // callback reaches a disposed player.
        UnRegisterEvents();
        mVlcMediaPlayer.Stop();
        mVlcMediaPlayer.MemoryRenderer.Dispose();
        mVlcMediaPlayer.Dispose();
        if (updateCoroutine != null)
        {
            StopCoroutine(updateCoroutine);
        }
    }

    void Update()
    {
        // Copies a frame only while playing, only on even frame counts and only when a projection
        // target exists. This halves the per-frame byte copying.
        if (mVlcMediaPlayer != null && mVlcMediaPlayer.IsPlaying() && Time.frameCount % 2 == 0 && mProjectee != null)
        {
            byte[] bytes = mVlcMediaPlayer.MemoryRenderer.CurrentBytes;

            if (bytes != null)
            {
                byte[] flipedByte = ByteFlipY(bytes);
                mCurrentTexture.LoadRawTextureData(flipedByte);
                mCurrentTexture.Apply();
                mProjectee.UpdateTex(mCurrentTexture);
            }
        }
    }

    /// <summary>
    /// Copies row i (width × 3 = 8400 bytes) to offset len − (i+1) × 8400, which mirrors the image
    /// vertically. With len = 1400 × 8400, row 0 lands at 1399 × 8400, the last row. It then swaps
    /// bytes 0 and 2 of every pixel. It assumes the buffer is exactly height × width × 3 bytes.
    /// </summary>
    byte[] ByteFlipY(byte[] array)
    {
        int len = array.Length;
        byte[] result = new byte[array.Length];

        for (int i = 0; i < defaultHeight; i++)
        {
            int startIndex = i * defaultWidth * 3;
            int endIndex = len - (i + 1) * defaultWidth * 3;
            Array.Copy(array, startIndex, result, endIndex, defaultWidth * 3);
        }
        SwapChannel(result, 0, 2);
        return result;
    }

    /// <summary>
    /// Steps in 3-byte pixels and exchanges channels c1 and c2 in place. The array length must be a
    /// multiple of 3.
    /// </summary>
    void SwapChannel(byte[] arr, int c1, int c2)
    {
        int len = arr.Length;
        for (int i = 0; i < len; i += 3)
        {
            byte color = arr[i + c1];
            arr[i + c1] = arr[i + c2];
            arr[i + c2] = color;
        }
    }

    /// <summary>
    /// Returns StreamingAssets/lib/vlc/x86. The path derived from the command line is only logged.
    /// </summary>
    private DirectoryInfo GetVlcControlNeedLibDirectory()
    {
        string cmdLine = Environment.GetCommandLineArgs()[0];
        string currPath = cmdLine.Remove(cmdLine.LastIndexOf(Path.DirectorySeparatorChar));

        DirectoryInfo vlcLibDirectory = null;

        vlcLibDirectory = new DirectoryInfo(Application.streamingAssetsPath + "/lib/vlc/x86");

        Debug.LogFormat("######:{0}", Application.streamingAssetsPath);
        Logger.LogFormat("p1:{0},curr path:{1},lib path:{2}", Environment.CurrentDirectory, currPath, vlcLibDirectory.FullName);
        return vlcLibDirectory;
    }

    /// <summary>
    /// Runs every 0.5 s. The buffer bar is enabled and fed only for online media. While paused the
    /// loop keeps running without updates. Once playback has stopped with the end flag set, it
    /// shows the end panel and exits, so a replay must start it again.
    /// </summary>
    IEnumerator UpdatePlayProgress()
    {
        m_UICtrl.ChangeBufferSliderState(m_info.online);
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            if (m_info.online)
            {
                m_UICtrl.UpdateVideoBufferPrecent(m_BufferingPercent);
            }
            if (mVlcMediaPlayer.IsPlaying())
            {
                m_UICtrl.UpdateVideoSliderPrecent(m_iPassedTime, (int)mVlcMediaPlayer.Length);
            }
            else if (playerIsEnd)
            {
                m_UICtrl.ShowVideoEndPanel();
                yield break;
            }
        }
    }

    #region 定阅视频播放相关事件

    /// <summary>
    /// Each handler added here is removed in UnRegisterEvents, so keep both lists matched.
    /// </summary>
    void RegisterEvents()
    {
        mVlcMediaPlayer.Playing += OnPlaying;
        mVlcMediaPlayer.PositionChanged += OnPositionChanged;
        mVlcMediaPlayer.EndReached += OnEndReached;
        mVlcMediaPlayer.TimeChanged += OnTimeChanged;
        mVlcMediaPlayer.Buffering += OnBuffering;

        m_UICtrl.playStateChangeEvent += OnPlayStateChange;
        m_UICtrl.videoProgressDragEvent += OnVideoProgressDraged;
        m_UICtrl.volumeChangedEvent += OnVolumeChanged;

        m_UICtrl.soundSwitchEvent += OnSoundSwitch;
        m_UICtrl.volumeAdjustMentEvent += OnVolumeAdjustMent;

    }

    void UnRegisterEvents()
    {
        mVlcMediaPlayer.Playing -= OnPlaying;
        mVlcMediaPlayer.PositionChanged -= OnPositionChanged;
        mVlcMediaPlayer.EndReached -= OnEndReached;
        mVlcMediaPlayer.TimeChanged -= OnTimeChanged;
        mVlcMediaPlayer.Buffering -= OnBuffering;

        m_UICtrl.playStateChangeEvent -= OnPlayStateChange;
        m_UICtrl.videoProgressDragEvent -= OnVideoProgressDraged;
        m_UICtrl.volumeChangedEvent -= OnVolumeChanged;
        m_UICtrl.soundSwitchEvent -= OnSoundSwitch;
        m_UICtrl.volumeAdjustMentEvent -= OnVolumeAdjustMent;
    }

    /// <summary>
    /// Play restores the saved fraction before resuming, and Pause saves it first. Replay restarts
    /// from the beginning, restarts the caption and progress coroutines and clears the end flag.
    /// The UI's button state is updated for every state.
    /// </summary>
    void OnPlayStateChange(PlayStateEnum state)
    {
        switch (state)
        {
            case PlayStateEnum.e_Play:
                mVlcMediaPlayer.Position = mPosition;
                mVlcMediaPlayer.Play();
                break;
            case PlayStateEnum.e_Pause:
                mPosition = mVlcMediaPlayer.Position;
                mVlcMediaPlayer.Pause();
                break;
            case PlayStateEnum.e_Replay:
                mVlcMediaPlayer.Stop();
                mVlcMediaPlayer.Play();
                if (mHasCaption)
                    UpdateCapiton();
                updateCoroutine = StartCoroutine(UpdatePlayProgress());
                m_UICtrl.UpdateVideoSliderPrecent((int)mVlcMediaPlayer.Time, (int)mVlcMediaPlayer.Length);
                playerIsEnd = false;
                break;
        }
        m_UICtrl.ChangePlayStates(state);
    }

    /// <summary>
    /// Same restart as the Replay branch, but it first waits for the end of the frame and does not
    /// restart captions.
    /// </summary>
    IEnumerator StartReplay()
    {
        yield return new WaitForEndOfFrame();
        mVlcMediaPlayer.Stop();
        mVlcMediaPlayer.Play();
       
        updateCoroutine = StartCoroutine(UpdatePlayProgress());
        m_UICtrl.UpdateVideoSliderPrecent((int)mVlcMediaPlayer.Time, (int)mVlcMediaPlayer.Length);
        playerIsEnd = false;
    }

    /// <summary>
    /// percent is the slider's 0–1 fraction. For example, 0.25 of a 600,000 ms video seeks to
    /// 150,000 ms. A value of exactly 1.0 seeks to 500 ms before the end instead of to the length.
    /// When not playing, it switches the UI to playing, seeks and then plays.
    /// </summary>
    void OnVideoProgressDraged(float percent)
    {
        float seekPosition = percent;
        float seekTime =    percent * mVlcMediaPlayer.Length;
        if (percent == 1.0f)
        {
            seekTime = mVlcMediaPlayer.Length - 500;
        }

        if (!mVlcMediaPlayer.IsPlaying())
        {
            m_UICtrl.ChangePlayStates(PlayStateEnum.e_Play);
            mPosition = seekPosition;
            mVlcMediaPlayer.Time = (long)seekTime;
            m_UICtrl.UpdateVideoSliderPrecent((int)seekTime, (int)mVlcMediaPlayer.Length);
            mVlcMediaPlayer.Play();
        }
        else
        {
            mVlcMediaPlayer.Time = (long)seekTime;
            m_UICtrl.UpdateVideoSliderPrecent((int)seekTime, (int)mVlcMediaPlayer.Length);
        }

        // Updated at once so captions follow the seek before the next TimeChanged event.
        m_iPassedTime = (int)seekTime;
    }

    /// <summary>
    /// Unmutes first, then adds the step to the stored volume; PlayerPrefs gives 0 when the key is
    /// missing. For example, 80 + 5 gives 85. Only the lower bound is clamped, at 0. The UI volume
    /// display is not updated here.
    /// </summary>
    void OnVolumeAdjustMent(int value)
    {
        OnSoundSwitch(false);

        int count = PlayerPrefs.GetInt("volume");
        count += value;
        if (count <= 0)
        {
            count = 0;
        }
        mVlcMediaPlayer.Audio.Volume = count;
        PlayerPrefs.SetInt("volume", count);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// OnSoundSwitch(false) first restores m_PreVolume, and the new value then replaces it and is
    /// saved.
    /// </summary>
    void OnVolumeChanged(int value)
    {
        OnSoundSwitch(false);

        mVlcMediaPlayer.Audio.Volume = value;
        PlayerPrefs.SetInt("volume", value);
        PlayerPrefs.Save();
        m_UICtrl.UpdateVolumePrecent(value);
    }

    /// <summary>
    /// Same as OnVolumeChanged but leaves the mute state unchanged.
    /// </summary>
    void SetVolume(int value)
    {
        mVlcMediaPlayer.Audio.Volume = value;
        PlayerPrefs.SetInt("volume", value);
        PlayerPrefs.Save();
        m_UICtrl.UpdateVolumePrecent(value);
    }

   

    /// <summary>
    /// Muting records the current volume into m_PreVolume and sets the volume to 0, and unmuting
    /// restores it. The flag is saved so that InitVolume reapplies it on the next start.
    /// </summary>
    void OnSoundSwitch(bool turnOff)
    {
        if(turnOff)
        {
            m_PreVolume = mVlcMediaPlayer.Audio.Volume;
            mVlcMediaPlayer.Audio.Volume = 0;
            PlayerPrefs.SetInt("SoundOff",1);
        }
        else
        {
            mVlcMediaPlayer.Audio.Volume = m_PreVolume;
            PlayerPrefs.SetInt("SoundOff",0);
        }
        PlayerPrefs.Save();
        m_UICtrl.UpdateSoundOn_OffState(turnOff);
    }

    void OnPlaying(object sender, VlcMediaPlayerPlayingEventArgs args)
    {
        Logger.Log("=========={0}==========" + mVlcMediaPlayer.AspectRatio);
    }

    void OnPositionChanged(object sender, VlcMediaPlayerPositionChangedEventArgs args)
    {
    }

    void OnEndReached(object sender, VlcMediaPlayerEndReachedEventArgs args)
    {
        Debug.Log("OnEndReached");
        // Only sets a flag, which UpdatePlayProgress and the caption coroutine poll.
        playerIsEnd = true;
    }

    void OnTimeChanged(object sender, VlcMediaPlayerTimeChangedEventArgs args)
    {
        m_iPassedTime = (int)mVlcMediaPlayer.Time;
    }

    void OnBuffering(object sender, VlcMediaPlayerBufferingEventArgs e)
    {
        // NewCache is a percentage, so 45 becomes 0.45.
        m_BufferingPercent = e.NewCache / 100.0f;
    }
    #endregion
    /// <summary>
    /// Omits zero days, hours and minutes but always appends seconds. For example, 1 h 0 min 5 s
    /// gives "1h5s".
    /// </summary>
    private string TimeSpanToStr(TimeSpan span)
    {
        string str = string.Empty;
        if (span.Days > 0)
            str = str + span.Days + "d";
        if (span.Hours > 0)
            str = str + span.Hours + "h";
        if (span.Minutes > 0)
            str = str + span.Minutes + "m";
        str = str + span.Seconds + "s";
        return str;
    }

    /// <summary>
    /// Sets the position and then the time, and waits one frame before starting playback.
    /// </summary>
    private IEnumerator LazySeekTo(float seekPostion, float time)
    {
        mPosition = seekPostion;
        mVlcMediaPlayer.Position = seekPostion;
        mVlcMediaPlayer.Time = (long)time;
        yield return 0;
        mVlcMediaPlayer.Play();
    }


    #region 字幕处理
    /// <summary>
    /// Stops any running caption coroutine first so that only one polls at a time.
    /// </summary>
    void UpdateCapiton()
    {
        if (mCaptionCor != null)
            StopCoroutine(mCaptionCor);
        mCaptionCor = StartCoroutine(_UpdateCaption());
    }

    /// <summary>
    /// Every 0.2 s converts the millisecond time to seconds (83500 gives 83.5) for the caption
    /// lookup. It stops when captions are off or playback has ended.
    /// </summary>
    IEnumerator _UpdateCaption()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (!mHasCaption)
                yield break;
            float curPos = m_iPassedTime / 1000.0f;
            CaptionController.Instance.ChangeCaptionText(curPos);
            if (playerIsEnd)
            {
                Debug.Log("视频播放结束，停止进度同步");
                yield break;
            }
        }
    }

    #endregion
}



namespace Media
{

    /// <summary>
    /// 支持同时接受拖拽和点击事件的滑动条控件
    /// </summary>
    public class VRVideoSlider : Slider, IPointerClickHandler, IBeginDragHandler, IEndDragHandler
    {

        /// <summary>
        /// True between OnBeginDrag and OnEndDrag.
        /// </summary>
        private bool bDrag = false;//  在拖拽过程中 不要刷新进度条

        private RectTransform m_BufferRect;
        /// <summary>
        /// When not dragging, the setter moves the slider without firing onValueChanged. During a
        /// drag, only the backing field changes, so playback updates don't move the handle under
        /// the user.
        /// </summary>
        public float value2
        {
            get
            {
                return base.value;
            }

            set
            {
                if (!bDrag)
                {
                    Set(value, false);
                     
                }
                else
                {
                    m_Value = value;
                }
            }
        }


        /// <summary>
        /// Fired only on a click or at the end of a drag, not on every value change.
        /// </summary>
        SliderEvent mSliderEvent = new SliderEvent();

        public SliderEvent onValueChanged2
        {
            get
            {
                return mSliderEvent;
            }
            set
            {
                mSliderEvent = value;
            }
        }

        /// <summary>
        /// Looks up the optional BufferArea/Buffer child and collapses it to zero width by setting
        /// anchorMax.x to 0.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Transform m_BufferTrans = transform.Find("BufferArea/Buffer");
            if (m_BufferTrans != null)
            {

                m_BufferRect = m_BufferTrans.rectTransform();

                m_BufferRect.anchorMax = new Vector2(0, 1);
            }
        }

        #region 继承自IBeginDragHandler、IEndDragHandler 接口
        public void OnBeginDrag(PointerEventData eventData)
        {
            bDrag = true;
        }

        /// <summary>
        /// Reports the final value before clearing the drag flag, and also snaps the buffer bar to
        /// that value.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (onValueChanged2 != null)
                onValueChanged2.Invoke(value);
            UpdateBufferRect(value);
            bDrag = false;
        }
        #endregion

        #region 继承自IPointerClickHandler  接口
        public void OnPointerClick(PointerEventData eventData)
        {
            if (onValueChanged2 != null)
                onValueChanged2.Invoke(value);
            UpdateBufferRect(value);
        }

        #endregion

        public void UpdateBufferRect(float value)
        {

            // Clamps to 0–1, so 1.3 becomes 1.
            value = Mathf.Max(0.0f, Mathf.Min(1.0f, value));
            if (m_BufferRect != null)
            {
                m_BufferRect.anchorMax = new Vector2(value, 1);
            }
        }

        public bool GetDragState()
        {
            return bDrag;
        }

        /// <summary>
        /// Looks up the buffer rect itself when it is still unset, which covers calls made before
        /// Start.
        /// </summary>
        public void ChangeBufferRectState(bool isOpen)
        {
            if (m_BufferRect == null)
            {
                Transform m_BufferTrans = transform.Find("BufferArea/Buffer");
                if (m_BufferTrans != null)
                {
                    m_BufferRect = m_BufferTrans.rectTransform();
                }
            }
            if (isOpen)
            {
                m_BufferRect.gameObject.SetActive(true);
            }
            else
            {
                m_BufferRect.gameObject.SetActive(false);
            }
            
        }
    }
}
