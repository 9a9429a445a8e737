/*
 * On its first frame, gives the sibling VideoCtrl the BasePlayerUI found on its uiPart, then plays
 * the static mediaInfo.
 */
using UnityEngine;
using Media;

/// <summary>
/// 播放入口：把UI交给同一物体上的 VideoCtrl，再播放 mediaInfo
/// </summary>
public class MediaCenter : MonoBehaviour
{
    public static MediaInfo mediaInfo;

    void Start()
    {
        VideoCtrl videoCtrl = GetComponent<VideoCtrl>();
        IPlayer player = videoCtrl;
        player.InitUIContrl(videoCtrl.uiPart.GetComponent<BasePlayerUI>());
        player.PlayMedia(mediaInfo);
    }
}
