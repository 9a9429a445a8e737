/*
 * Sets up the projector before media plays. PlayMedia maps the media's layout type to an image
 * layout and a projection type, then passes both, with a black texture, to the projector from
 * LProjectee_Toolkit.ProjectManager, which is kept in mProjectee for subclasses.
 */
using UnityEngine;
using Media;
using OBMENEX;
/// <summary>
/// 播放器和全景视频的基类。
/// </summary>
public class BaseCtrl : MonoBehaviour
{
    protected ILProjectee mProjectee;

    /*******************通用方法******************/

    public void PlayMedia(MediaInfo info)
    {
        IMG_LAYOUT_FORMAT layout = IMG_LAYOUT_FORMAT.NORMAL;

        PROJECT_TYPE projectType = PROJECT_TYPE.SPHERE_360;


        //媒体类型
        switch (info.mediaLayoutType)
        {
            case MEDIA_LAYOUT_TYPE.TOP_BOTTOM:
                layout = IMG_LAYOUT_FORMAT.DUAL_TB;
                break;
            case MEDIA_LAYOUT_TYPE.LEFT_RIGHT:
                layout = IMG_LAYOUT_FORMAT.DUAL_LR;
                break;
            // TALROVEX is the only case that changes the projection type; it also uses the
            // left-right layout.
            case MEDIA_LAYOUT_TYPE.TALROVEX:
                layout = IMG_LAYOUT_FORMAT.DUAL_LR;
                projectType = PROJECT_TYPE.TalroVex_360;
                break;
            default:
                layout = IMG_LAYOUT_FORMAT.NORMAL;
                break;
        }

        Logger.LogFormat("projectee layout:{0},MediaCenter.mediaInfo.mediaLayoutType:{1}", layout, info.mediaLayoutType);


        //在播放文件之前都先要指定投影仪的类型
        Texture2D black = Texture2D.blackTexture;
        mProjectee = LProjectee_Toolkit.ProjectManager;
        mProjectee.SetProjectee(layout, projectType, black);

    }
}
