/*
 * Declares the contract for a projection surface and the enums that select it. The surface takes
 * an image layout, a projection shape and a texture, offers position, rotation and scale setters,
 * and lets the texture be swapped. ProjecteeType bundles a layout with a shape.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 投影管理接口
    /// </summary>
    public interface ILProjectee
    {
        void SetProjectee(IMG_LAYOUT_FORMAT lformat, PROJECT_TYPE ptype, Texture2D tex);
        void SetPosition(Vector3 pos);
        void SetRotation(Vector3 rot);
        void SetScale(Vector3 scale);
        void UpdateTex(Texture2D tex);
        string GetTextureName();
    }

    /// <summary>
    /// 投影类型
    /// </summary>
    public enum PROJECT_TYPE
    {
        SPHERE_360,
        SPHERE_360_DUAL,
        SPHERE_180,
        SPHERE_180_DUAL,
        CYLINDER_360,
        CYLINDER_360_DUAL,
        CYLINDER_180,
        CYLINDER_180_DUAL,
        PLANE,
        PLANE_DUAL,
        CUBE,
        CUBE_DUAL,
        TalroVex_360,
        TalroVex_360_Dual
    }

    /// <summary>
    /// 图像布局：普通、左右、上下
    /// </summary>
    public enum IMG_LAYOUT_FORMAT
    {
        NORMAL,
        DUAL_LR,
        DUAL_TB
    }

    /// <summary>
    /// 设备类型：单屏、VR双屏
    /// </summary>
    public enum DEVICE_TYPE
    {
        NORMAL_SIMGLE_SCREEN,
        VR_STAND_SCREEN
    }

    /// <summary>
    /// Pairs a layout with a projection so both can be passed or stored as one value.
    /// </summary>
    public struct ProjecteeType
    {
        public IMG_LAYOUT_FORMAT lformat;
        public PROJECT_TYPE projecttype;
    }
}
