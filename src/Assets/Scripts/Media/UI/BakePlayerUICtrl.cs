/*
 * Drives the on-screen controls of a video or picture player. It finds the bars, buttons and
 * sliders under its transform, turns EasyTouch taps and swipes into show-bar, pause and resume
 * actions, and forwards button and slider input to the delegates inherited from BasePlayerUI. The
 * player pushes state back through the overrides: progress, buffer, volume, play state and end of
 * video. SwitchUI(VIDEO) is what wires the listeners. After that the bars slide in over one second
 * and hide after five seconds without a UI click or a drag.
 */
using UnityEngine;
using UnityEngine.UI;
using Media;
using System;
using DG.Tweening;
using System.Collections;
public class BakePlayerUICtrl : BasePlayerUI
{
	/// <summary>
	/// 当前播放时间显示框
	/// </summary>
	private Text m_CurVideoTime;

	/// <summary>
	/// 视频总时长显示框
	/// </summary>
	private Text m_TotalVideoTime;
	private Transform m_ProgressSlider;
	private VRVideoSlider m_VideoSlider;
	private Slider m_VolumeSlider;
	private Text m_VolumeTxt;
	private Transform m_TopBar;
	private Text m_VideoName;
	private Transform m_BottomBar;
 

	/// <summary>
	/// 播放按钮
	/// </summary>
	private Button m_PlayBtn;
	private Button m_ReplayBtn;

	/// <summary>
	/// InitUI fills these from the bar heights, so they stay zero until it has run.
	/// </summary>
	Vector2 m_TopBarShowPos = Vector2.zero;
	Vector2 m_BottomBarShowPos = Vector2.zero;
	Vector2 m_TopBarHidePos = Vector2.zero;
	Vector2 m_BottomBarHidePos = Vector2.zero;

	Tweener topBarTween;
	Tweener BottomBarTween;

	private Button m_BackBtn;
	private Button m_VolumeBtn;

	float m_fTopBarHeight = 0;
	float m_fBottomBarHeight = 0;
	/// <summary>
	/// Counts the seconds that the bars have been shown since the last interaction; Update and taps
	/// set it back to zero.
	/// </summary>
	float m_fWaitTime = 0;
	bool IsBarShowed = false;
	bool videoPaused = false;
	bool videoEnd = false;
	bool soundOff = false;
	MEDIA_TYPE m_curMediaType;
	/// <summary>
	/// Becomes true on a swipe and stays true until one frame after the swipe ends.
	/// </summary>
	bool isDrag = false;
	void Awake()
	{
		InitUI();
	}
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// A release over UI or an ongoing drag restarts the hide timer; otherwise the timer keeps
		// counting toward the five-second hide.
		if (IsClickUI() || isDrag)
		{
			ResetShowBarTime();
		}
		else
		{
			HideBarWhenTimeOver();
		}
	}

	void OnOneTap(Gesture gesture)
	{
		// Taps do nothing for pictures or unsupported media.
		if (m_curMediaType != MEDIA_TYPE.VIDEO)
		{
			return;
		}
		// Tap states: bars hidden and playing shows the bars; bars shown and playing pauses;
		// paused and not ended resumes. Once videoEnd is set, no branch matches until replay
		// clears it.
		if (IsBarShowed == false && videoPaused == false && videoEnd == false)
		{
			ResetShowBarTime();
			ShowBarAction();
		}
		else if (IsBarShowed && videoPaused == false && videoEnd == false)
		{
			ResetShowBarTime();
			PauseVideo();
		}
		else if (videoPaused == true && videoEnd == false)
		{
			ResetShowBarTime();
			OnClickPlayBtn();
			Debug.LogWarning("continue !!");
		}

	}

	void OnDoubleTap(Gesture gesture)
	{
		Debug.LogWarning(" %%%% double tap %%%%%%");
	}

	void OnEnable()
	{
		// The handlers are added here and removed in OnDisable, so the EasyTouch events only reach
		// this component while it is enabled.
		EasyTouch.On_Swipe += OnDrag;
		EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;
		EasyTouch.On_SimpleTap += OnOneTap;
		EasyTouch.On_DoubleTap += OnDoubleTap;
	}

	
	void OnDisable()
	{
		EasyTouch.On_Swipe -= OnDrag;
		EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;
		EasyTouch.On_SimpleTap -= OnOneTap;
		EasyTouch.On_DoubleTap -= OnDoubleTap;
	}
	void OnDrag(Gesture gesture)
	{
		isDrag = true;
	}

	void EasyTouch_On_SwipeEnd(Gesture gesture)
	{
		// Clearing isDrag one frame later keeps the timer reset through the frame in which the
		// swipe ends.
		StartCoroutine(lazySetDragEnd());
		
	}
	IEnumerator lazySetDragEnd()
	{
		yield return 1;
		isDrag = false;
	}
	void InitUI()
	{
		// The child names and paths here must match the hierarchy under this object.
		m_TopBar = this.transform.FindChild("TopBar");
		m_BottomBar = this.transform.FindChild("BottomBar");
		m_BackBtn = this.transform.Find("TopBar/BackBtn").GetComponent<Button>();
		m_BackBtn.onClick.AddListener(ClickReturnBtn);

		m_CurVideoTime = m_BottomBar.FindChild("CurVideoTimeTxt").GetComponent<Text>();
		m_TotalVideoTime = m_BottomBar.FindChild("TotalVideoTimeTxt").GetComponent<Text>();
		m_ProgressSlider = m_BottomBar.FindChild("ProgressSlider");
		m_VideoSlider = m_ProgressSlider.GetComponent<VRVideoSlider>();

		m_PlayBtn = this.transform.FindChild("PlayBtn").GetComponent<Button>();
		m_ReplayBtn = this.transform.FindChild("ReplayBtn").GetComponent<Button>();

		m_VolumeSlider = m_BottomBar.FindChild("VolumeSlider").GetComponent<Slider>();
		m_VolumeTxt = m_BottomBar.FindChild("VolumePercent").GetComponent<Text>();
		m_VideoName = m_TopBar.FindChild("TitleTxt").GetComponent<Text>();
		m_VolumeBtn = m_BottomBar.FindChild("VolumeBtn").GetComponent<Button>();

		if (m_BottomBar == null || m_TopBar == null || m_CurVideoTime == null || m_TotalVideoTime == null
			|| m_ProgressSlider == null || m_VideoSlider == null || m_PlayBtn == null)
		{
			Debug.LogError("Init BakePlayerUI fail !!");
		}

		// For a top bar 80 units tall, the shown position is (0,-40) and the hidden one (0,40).
		// The bottom bar uses the same offsets with the signs swapped.
		m_fTopBarHeight = m_TopBar.GetComponent<RectTransform>().rect.height;
		m_fBottomBarHeight = m_BottomBar.GetComponent<RectTransform>().rect.height;

		m_TopBarShowPos = new Vector2(0, -m_fTopBarHeight * 0.5f);
		m_TopBarHidePos = new Vector2(0, m_fTopBarHeight * 0.5f);
		m_BottomBarShowPos = new Vector2(0, m_fBottomBarHeight * 0.5f);
		m_BottomBarHidePos = new Vector2(0, -m_fBottomBarHeight * 0.5f);
	}

	/// <summary>
	/// 为按钮添加监听
	/// </summary>
	void AddMethodForUI()
	{
		// Each listener is cleared before it is added, so repeated SwitchUI(VIDEO) calls do not
		// stack duplicate handlers.
		m_PlayBtn.onClick.RemoveAllListeners();
		m_PlayBtn.onClick.AddListener(delegate
		{
			OnClickPlayBtn();
		});
		m_PlayBtn.gameObject.SetActive(false);

		m_ReplayBtn.onClick.RemoveAllListeners();
		m_ReplayBtn.onClick.AddListener(delegate
		{
			OnClickReplayBtn();
		});
		m_ReplayBtn.gameObject.SetActive(false);

		m_VideoSlider.onValueChanged2.RemoveAllListeners();
		m_VideoSlider.onValueChanged2.AddListener((value) =>
		{
			// A drag on the progress slider also restarts the hide timer, but only when a listener
			// is bound.
			if (videoProgressDragEvent != null)
			{
				ResetShowBarTime();
				videoProgressDragEvent(value);
			}
		});
		m_VolumeSlider.maxValue = 100.0f;
		m_VolumeSlider.minValue = 0.0f;
		m_VolumeSlider.onValueChanged.RemoveAllListeners();
		m_VolumeSlider.onValueChanged.AddListener((value) =>
		{
			if (volumeChangedEvent != null)
			{
				// The value is rounded up before it is reported, so 42.1 is reported as 43.
				int v = Mathf.CeilToInt(value);
				volumeChangedEvent(v);
			}
		});
		m_VolumeBtn.onClick.RemoveAllListeners();
		m_VolumeBtn.onClick.AddListener(ClickVolumeBtn);
		
		// Snaps both bars off-screen with no tween, so a new video starts with the bars hidden.
		HideBar();
	}

	/// <summary>
	/// 隐藏UI的bar
	/// </summary>
	void HideBar()
	{
		m_TopBar.GetComponent<RectTransform>().anchoredPosition = m_TopBarHidePos;
		m_BottomBar.GetComponent<RectTransform>().anchoredPosition = m_BottomBarHidePos;
		IsBarShowed = false;
	}

	/// <summary>
	/// 显示top bar 和bottom bar 
	/// </summary>
	void ShowBarAction()
	{

		// A running tween is stopped where it is before the new one starts, so the two never pull
		// anchoredPosition in different directions.
		if (topBarTween != null && topBarTween.IsPlaying())
		{
			topBarTween.Kill(false);
		}
		topBarTween = m_TopBar.GetComponent<RectTransform>().DOAnchorPos(m_TopBarShowPos, 1.0f);

		if (BottomBarTween != null && BottomBarTween.IsPlaying())
		{
			BottomBarTween.Kill(false);
		}
		BottomBarTween = m_BottomBar.GetComponent<RectTransform>().DOAnchorPos(m_BottomBarShowPos, 1.0f);

		// The flag is set at once rather than at the end of the tween, so the five-second count
		// starts as the slide begins.
		IsBarShowed = true;
	}

	/// <summary>
	/// 隐藏top bar 和bottom bar 
	/// </summary>
	void HideBarAction()
	{
		if (topBarTween != null && topBarTween.IsPlaying())
		{
			topBarTween.Kill(false);
		}
		topBarTween = m_TopBar.GetComponent<RectTransform>().DOAnchorPos(m_TopBarHidePos, 1.0f);

		if (BottomBarTween != null && BottomBarTween.IsPlaying())
		{
			BottomBarTween.Kill(false);
		}
		BottomBarTween = m_BottomBar.GetComponent<RectTransform>().DOAnchorPos(m_BottomBarHidePos, 1.0f);

		IsBarShowed = false;

	}

	/// <summary>
	/// 当底部条处于显示状态时，5s后自动隐藏
	/// </summary>
	void HideBarWhenTimeOver()
	{
		if (IsBarShowed)
		{
			// While the bars are shown, frame time builds up, and the bars slide out once it
			// passes five seconds. While they are hidden, the counter stays at zero so the next
			// show starts a fresh count.
			m_fWaitTime += Time.deltaTime;

			if (m_fWaitTime > 5.0f)
			{
				HideBarAction();
				m_fWaitTime = 0;
			}
		}
		else
		{
			ResetShowBarTime();
		}
	}

	void ResetShowBarTime()
	{
		m_fWaitTime = 0;
	}

	/// <summary>
	/// 改变播放内容的状态
	/// </summary>
	/// <param name="state">播放、暂停或重播</param>
	public override void ChangePlayStates(PlayStateEnum state)
	{
		// Replay shows the same buttons as Play; only Pause shows the play button.
		switch (state)
		{	
			case PlayStateEnum.e_Play:
				m_PlayBtn.gameObject.SetActive(false);
				m_ReplayBtn.gameObject.SetActive(false);
				videoPaused = false;

				break;
			case PlayStateEnum.e_Pause:
				m_PlayBtn.gameObject.SetActive(true);
				m_ReplayBtn.gameObject.SetActive(false);
				videoPaused = true;
				break;
			case PlayStateEnum.e_Replay:
				m_PlayBtn.gameObject.SetActive(false);
				m_ReplayBtn.gameObject.SetActive(false);
				videoPaused = false;
				break;
		}
	}

	/// <summary>
	/// 更新视频缓存进度
	/// </summary>
	/// <param name="precent">0-1</param>
	public override void UpdateVideoBufferPrecent(float precent)
	{
		// Updates are skipped while the user is dragging the progress slider, so the player does
		// not move it from under the finger.
		if (m_VideoSlider.GetDragState() == true)
		{
			return;
		}
		m_VideoSlider.UpdateBufferRect(precent);
	}
	/// <summary>
	/// 更新音量大小
	/// </summary>
	public override void UpdateVolumePrecent(float precent)
	{
		m_VolumeSlider.value = precent;
		// The label is rounded up, so 42.3 shows "43%".
		int p = Mathf.CeilToInt(precent);
		m_VolumeTxt.text = p + "%";
	}

	public override void ShowVideoContinuePanel(string message,Action<bool> callback)
	{
	}
	/// <summary>
	/// 仅内部使用
	/// </summary>
	public override void UpdateVideoSliderPrecent(int current, int total)
	{
		if (m_CurVideoTime == null || m_TotalVideoTime == null || m_VideoSlider == null)
		{
			Debug.LogWarning("some obj is null");
			return;
		}
		if (m_VideoSlider.GetDragState() == true)
		{
			return;
		}

		m_CurVideoTime.text = FormatLeftTime(current);
		m_TotalVideoTime.text = FormatLeftTime(total);
		// For current 30000 and total 120000 ms, the labels read "00:30" and "02:00" and the
		// slider is set to 0.25. A total of zero makes the float division give NaN or infinity.
		m_VideoSlider.value2 = current / (float)total;
	}

	/// <summary>
	/// 视频结束后弹出面板
	/// </summary>
	public override void ShowVideoEndPanel()
	{
		// At the end, only the replay button shows, and the top bar slides in while the bottom bar
		// slides out. IsBarShowed is false, so the timer never hides the top bar, and videoEnd
		// blocks taps until replay.
		m_PlayBtn.gameObject.SetActive(false);
		m_ReplayBtn.gameObject.SetActive(true);
		videoEnd = true;
		IsBarShowed = false;

		if (topBarTween != null && topBarTween.IsPlaying())
		{
			topBarTween.Kill(false);
		}
		topBarTween = m_TopBar.GetComponent<RectTransform>().DOAnchorPos(m_TopBarShowPos, 1.0f);

		if (BottomBarTween != null && BottomBarTween.IsPlaying())
		{
			BottomBarTween.Kill(false);
		}
		 
		BottomBarTween = m_BottomBar.GetComponent<RectTransform>().DOAnchorPos(m_BottomBarHidePos, 1.0f); ;

	}

	/// <summary>
	/// 设置视频名、图片名
	/// </summary>
	public override void SetMediaName(string mediaName)
	{
		m_VideoName.text = mediaName;
	}

	/// <summary>
	/// 改变缓冲条的显示状态
	/// </summary>
	public override void ChangeBufferSliderState(bool isOpen)
	{
		m_VideoSlider.ChangeBufferRectState(isOpen);
	}

	public override void UpdateSoundOn_OffState(bool turnOff)
	{
		if (turnOff==true)
		{
			// The icons are loaded from Resources paths.
			m_VolumeBtn.image.sprite = LoadSprite("Textures/裸眼/静音-图标");
		}
		else
		{
			m_VolumeBtn.image.sprite = LoadSprite("Textures/裸眼/音量图标");
		}
		// Keeping soundOff in step with the player lets ClickVolumeBtn toggle from the actual
		// state.
		soundOff = turnOff;
	}

	Sprite LoadSprite(string path)
	{
		Texture2D icon = Resources.Load(path) as Texture2D;
		// The sprite covers the whole texture, with its pivot at the bottom-left corner.
		Sprite sp = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(0, 0));
		return sp;
	}

	#region -- 点击事件回调 --
	void OnClickPlayBtn()
	{
		if (playStateChangeEvent != null)
		{
			playStateChangeEvent(PlayStateEnum.e_Play);
		}
	}

	void OnClickReplayBtn()
	{
		if (playStateChangeEvent != null)
		{
			playStateChangeEvent(PlayStateEnum.e_Replay);
		}

		// Clearing videoEnd lets taps control playback again after a replay.
		videoEnd = false;
	}

	void ClickVolumeBtn()
	{
		soundOff = !soundOff;
		// The local state is flipped first, and the new value is what gets reported.
		soundSwitchEvent(soundOff);
	}

	#endregion

	void ClickReturnBtn()
	{
		Debug.LogWarning(" ****return****** ");
		// The back button quits the whole application.
		Application.Quit();
	}

	void PauseVideo()
	{
		if (playStateChangeEvent != null) 
		{
			playStateChangeEvent(PlayStateEnum.e_Pause);
		}
		// videoPaused is set even when no listener is bound, so the next tap goes to the resume
		// branch.
		videoPaused = true;
	}

	public override void SwitchUI(MEDIA_TYPE type)
	{

		// InitUI runs here if SwitchUI is called before Awake has found the bars.
		if (m_TopBar == null)
		{
			InitUI();
		}

		switch (type)
		{
			// Pictures hide the bottom bar and play button. UNSUPPORT leaves the UI as it is but
			// still records the type, which disables the tap handling.
			case MEDIA_TYPE.PICTURE:
				m_BottomBar.gameObject.SetActive(false);
				m_PlayBtn.gameObject.SetActive(false);
				break;
			case MEDIA_TYPE.UNSUPPORT:
				break;
			case MEDIA_TYPE.VIDEO:
				m_BottomBar.gameObject.SetActive(true);
				m_PlayBtn.gameObject.SetActive(true);
				// Only video wires the button and slider listeners, and this call also hides the
				// bars.
				AddMethodForUI();
				break;
		}

		m_curMediaType = type;
	}
}
