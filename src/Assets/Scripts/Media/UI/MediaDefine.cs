/*
 * Shared types of the media player: enums for media kind, play and button state, and VR panel
 * display state, delegate signatures for play-state, seek, volume, sound and caption callbacks,
 * and the IPlayer contract.
 */
namespace Media
{
    public enum MEDIA_TYPE
    {
        PICTURE,
        VIDEO,
        UNSUPPORT
    }

    public enum PlayStateEnum
    {
        e_Play,
        e_Pause,
        e_Replay
    }

    public enum PlayBtnState
    {
        e_Play,
        e_Pause
    }

    /// <summary>
    /// VR 模式下UI面板的显示状态
    /// </summary>
    public enum VR_MODE_UI_STATE
    {
        READY,
        SHOWING,
        COUNT_DOWN,
        HIDE
    }

    public delegate void PlayStateChangeEvent(PlayStateEnum state);
    public delegate void VideoProgressDragEvent(float percent);
    public delegate void VolumeChangedEvent(int value);
    public delegate void SoundSwitchEvent(bool turnOff);
    public delegate void CapationToggleEvent();
    public delegate void CapationVerifyEvent();

    /// <summary>
    /// 播放器：启动者交给它UI，再让它播放
    /// </summary>
    public interface IPlayer
    {
        /// <summary>
        /// MediaCenter.Start calls this first, then PlayMedia.
        /// </summary>
        void InitUIContrl(BasePlayerUI uiContrl);
        void PlayMedia(MediaInfo info);
    }
}
