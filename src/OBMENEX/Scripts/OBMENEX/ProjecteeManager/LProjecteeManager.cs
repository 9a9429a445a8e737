/*
 * Switches a scene between projection surfaces and image layouts. One instance of every projection
 * type and every layout mapper is created up front and stored in two dictionaries, keyed by the
 * type each object reports. SetProjectee deactivates the current surface, activates the requested
 * one with a texture, then has the matching layout mapper rewrite the UVs of the shared left and
 * right objects. The position, rotation, scale, texture and name calls all forward to the surface
 * selected last, so they reach the intended surface only after SetProjectee has chosen it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBMENEX
{
    public class LProjecteeManager : ILProjectee
    {
        /// <summary>
        /// The field is static, so constructing another manager replaces the event object, and
        /// listeners added to the previous one are no longer reachable through this field.
        /// </summary>
        public static CustomDeviceUnityEvent m_SeportDeviceCg;

        Dictionary<PROJECT_TYPE, CLProjecteeBase> m_ProjecterList;
        Dictionary<IMG_LAYOUT_FORMAT, ImgLayout_BaseMapper> m_LayoutMapperList;

        /// <summary>
        /// Holds the last selected layout and projection. Before any SetProjectee call it holds the
        /// struct's default values.
        /// </summary>
        ProjecteeType m_CurPjType;
        public LProjecteeManager()
        {
            Init();
            m_SeportDeviceCg = new CustomDeviceUnityEvent();
		}

        public void SetProjectee(IMG_LAYOUT_FORMAT lformat, PROJECT_TYPE ptype, Texture2D tex)
        {
            ProjecteeType spt;
            spt.lformat = lformat;
            spt.projecttype = ptype;

            // Guards the first call, when the default projecttype may have no registered surface
            // to deactivate.
            if (m_ProjecterList.ContainsKey(m_CurPjType.projecttype))
            {
                m_ProjecterList[m_CurPjType.projecttype].DeActive();
            }
            m_CurPjType = spt;

            // Activation runs before the remap, so ResetUVMap sees CLProjecteeBase.m_left and
            // m_right as they are after Active. An unregistered ptype or lformat throws
            // KeyNotFoundException at this point, after the old surface has already been
            // deactivated and m_CurPjType updated.
            m_ProjecterList[spt.projecttype].Active(tex);
            m_LayoutMapperList[spt.lformat].ResetUVMap(CLProjecteeBase.m_left, CLProjecteeBase.m_right);

        }
       
        public void SetPosition(Vector3 pos)
        {
            m_ProjecterList[m_CurPjType.projecttype].SetPosition(pos);
        }
        public void SetRotation(Vector3 rot)
        {
            m_ProjecterList[m_CurPjType.projecttype].SetRotation(rot);
        }
        public void SetScale(Vector3 scale)
        {
            m_ProjecterList[m_CurPjType.projecttype].SetScale(scale);
        }
        public void UpdateTex(Texture2D tex)
        {
            m_ProjecterList[m_CurPjType.projecttype].UpdateTex(tex);
        }

        public string GetTextureName()
        {
            return m_ProjecterList[m_CurPjType.projecttype].UpdateGetTexName();
        }
        void Init()
        {
            m_ProjecterList = new Dictionary<PROJECT_TYPE, CLProjecteeBase>();

            CLProjecteeBase p = new CLProjectee_360Panorame();
            // Keys come from each object's own m_Type, so two classes reporting the same type
            // would make Add throw ArgumentException.
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_360Panor_Dual();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_180Panorame();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_180Panor_Dual();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_360PanorCylinder();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_360PanorCylinder_Dual();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_180PanorCylinder();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_180PanorCylinder_Dual();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_Plane();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_Plane_Dual();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_Cube();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_Cube_Dual();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_TalroVexPanorame();
            m_ProjecterList.Add(p.m_Type, p);
            p = new CLProjectee_TalroVexPanorame_Dual();
            m_ProjecterList.Add(p.m_Type, p);


            m_LayoutMapperList = new Dictionary<IMG_LAYOUT_FORMAT, ImgLayout_BaseMapper>();
            ImgLayout_BaseMapper mp = new ImgTBLayout_Mapper();
            // Mapper keys come from each mapper's Format, which its constructor sets;
            // ImgTBLayout_Mapper registers under DUAL_TB.
            m_LayoutMapperList.Add(mp.Format, mp);
            mp = new ImgLRLayout_Mapper();
            m_LayoutMapperList.Add(mp.Format, mp);
            mp = new ImgNormalLayout_Mapper();
            m_LayoutMapperList.Add(mp.Format, mp);

        }
        
	}
}
