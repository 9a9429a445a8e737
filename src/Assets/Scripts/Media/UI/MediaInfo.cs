namespace Media
{
    /// <summary>
    /// 媒体布局类型
    /// </summary>
    public enum MEDIA_LAYOUT_TYPE
    {
        NORMAL,
        TOP_BOTTOM,
        LEFT_RIGHT,
        TALROVEX
    }

    /// <summary>
    /// 要播放的媒体信息
    /// </summary>
    public class MediaInfo
    {
        public string path;                         //媒体路径
        public string name;                         //媒体名称
        public MEDIA_LAYOUT_TYPE mediaLayoutType;   //布局类型
        public int passedTime;                      //上次观看的进度（毫秒）
        public bool online;                         //是否在线媒体
    }
}
