/*
 * One projectee class per projection shape (180 and 360 cylinder, 180 and 360 sphere, cube,
 * TalroVex, plane), each with a single-screen form and a _Dual form. Every Active first runs Init,
 * which takes the shape's mesh objects from the LMeshDataManager singleton, puts them on a layer
 * and lets the base Reset fetch their renderers. Active then shows the objects, sets the texture
 * as _MainTex and invokes LProjecteeManager.m_SeportDeviceCg: single forms pass
 * NORMAL_SIMGLE_SCREEN and dual forms pass VR_STAND_SCREEN. Single forms fill only m_left on layer
 * Default, while dual forms put left on LeftView and right on RightView.
 */
using UnityEngine;
using OBMENEX;

namespace OBMENEX
{
  /// <summary>
  /// Single-screen 180 cylinder. It has no DeActive override, so the base version hides the shared
  /// pair and then sets both references to null.
  /// </summary>
  public class CLProjectee_180PanorCylinder : CLProjecteeBase
  {
    public CLProjectee_180PanorCylinder()
    {
      m_Type = PROJECT_TYPE.CYLINDER_180;
    }

    /// <summary>
    /// Init must come first, because it stores the mesh object in the static m_left that the
    /// following lines use.
    /// </summary>
    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      // Reports NORMAL_SIMGLE_SCREEN through the manager's static event after the mesh is shown
      // and textured.
      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
    }

    /// <summary>
    /// m_right is not touched here, so it still holds whatever an earlier dual projectee stored.
    /// rightMesh is never set in this class, so Reset refreshes only lrender.
    /// </summary>
    void Init()
    {
      leftMesh = GetMeshDataManger().P180CylinderMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("Default");

      Reset();
    }

  }
  /// <summary>
  /// Stereo 180 cylinder. With no DeActive override, the base one hides both eyes and then clears
  /// the shared references.
  /// </summary>
  public class CLProjectee_180PanorCylinder_Dual : CLProjecteeBase
  {
    public CLProjectee_180PanorCylinder_Dual()
    {
      m_Type = PROJECT_TYPE.CYLINDER_180_DUAL;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      // Both eyes receive the same texture object, so any per-eye split has to come from the UVs
      // of each mesh.
      m_left.SetActive(true);
      m_right.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      m_right.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
    }

    /// <summary>
    /// The two eyes use separate meshes on the LeftView and RightView layers, so each object can be
    /// picked out by layer, for example through a camera's culling mask.
    /// </summary>
    void Init()
    {
      leftMesh = GetMeshDataManger().P180CylinderMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("LeftView");

      rightMesh = GetMeshDataManger().P180CylinderMeshRight;
      m_right = rightMesh.OrgMeshObj;
      m_right.layer = LayerMask.NameToLayer("RightView");

      Reset();
    }

  }
  /// <summary>
  /// VR下的 球形180度全景
  /// </summary>
  public class CLProjectee_180Panor_Dual : CLProjecteeBase
  {
    public CLProjectee_180Panor_Dual()
    {
      m_Type = PROJECT_TYPE.SPHERE_180_DUAL;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_right.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      m_right.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
    }

    /// <summary>
    /// Unlike the base, this hides both objects without clearing m_left and m_right. The references
    /// keep pointing at these meshes, and the transform helpers skip them only because they are now
    /// inactive.
    /// </summary>
    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
      if (m_right != null)
      {
        m_right.SetActive(false);
      }
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().P180SphereMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("LeftView");

      // Reads the singleton directly; GetMeshDataManger returns the same
      // LMeshDataManager.Instance().
      rightMesh = LMeshDataManager.Instance().P180SphereMeshRight;
      m_right = rightMesh.OrgMeshObj;
      m_right.layer = LayerMask.NameToLayer("RightView");

      Reset();
    }
  }
  /// <summary>
  /// Single-screen 180 sphere. It uses the same P180SphereMeshLeft object as the dual sphere, but
  /// on layer Default instead of LeftView.
  /// </summary>
  public class CLProjectee_180Panorame : CLProjecteeBase
  {
    public CLProjectee_180Panorame()
    {
      m_Type = PROJECT_TYPE.SPHERE_180;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
    }

    /// <summary>
    /// Hides only m_left. m_right keeps its active state, and neither reference is cleared.
    /// </summary>
    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().P180SphereMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("Default");

      Reset();
    }
  }

  /////////////////////////////////////360
  public class CLProjectee_360PanorCylinder : CLProjecteeBase
  {
    public CLProjectee_360PanorCylinder()
    {
      m_Type = PROJECT_TYPE.CYLINDER_360;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
    }

    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
    }

    /// <summary>
    /// P360CylinderMeshLeft is also the left eye of the dual 360 cylinder, so switching between the
    /// two forms reuses one object and changes only its layer.
    /// </summary>
    void Init()
    {
      leftMesh = GetMeshDataManger().P360CylinderMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("Default");

      Reset();
    }

  }
  /// <summary>
  /// Stereo 360 cylinder. Its DeActive hides both eyes but keeps the shared references.
  /// </summary>
  public class CLProjectee_360PanorCylinder_Dual : CLProjecteeBase
  {
    public CLProjectee_360PanorCylinder_Dual()
    {
      m_Type = PROJECT_TYPE.CYLINDER_360_DUAL;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_right.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      m_right.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
    }

    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
      if (m_right != null)
      {
        m_right.SetActive(false);
      }
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().P360CylinderMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("LeftView");

      rightMesh = GetMeshDataManger().P360CylinderMeshRight;
      m_right = rightMesh.OrgMeshObj;
      m_right.layer = LayerMask.NameToLayer("RightView");

      Reset();
    }

  }
  /// <summary>
  /// VR下的 球形360度全景
  /// </summary>
  public class CLProjectee_360Panor_Dual : CLProjecteeBase
  {
    public CLProjectee_360Panor_Dual()
    {
      m_Type = PROJECT_TYPE.SPHERE_360_DUAL;
    }

    /// <summary>
    /// Each call re-runs Init, so activating again with a new texture also resets the mesh
    /// transforms through Reset. UpdateTex swaps the texture without that reset.
    /// </summary>
    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_right.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      m_right.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
    }

    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
      if (m_right != null)
      {
        m_right.SetActive(false);
      }
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().P360SphereMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("LeftView");

      rightMesh = GetMeshDataManger().P360SphereMeshRight;
      m_right = rightMesh.OrgMeshObj;
      m_right.layer = LayerMask.NameToLayer("RightView");

      Reset();
    }

  }
  /// <summary>
  /// 360 球面全景
  /// </summary>
  public class CLProjectee_360Panorame : CLProjecteeBase
  {
    public CLProjectee_360Panorame()
    {
      m_Type = PROJECT_TYPE.SPHERE_360;
    }

    public override void Active(Texture2D tex)
    {
      Init();
      m_left.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
    }

    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
    }

    /// <summary>
    /// Same left sphere object as CLProjectee_360Panor_Dual, placed on Default here.
    /// </summary>
    void Init()
    {
      leftMesh = GetMeshDataManger().P360SphereMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("Default");

      Reset();
    }
  }

  /// <summary>
  /// 360 球面CUBE2D全景
  /// </summary>
  public class CLProjectee_Cube : CLProjecteeBase
  {
    /// <summary>
    /// Like the plane and the single 180 cylinder, the cube keeps the base DeActive, which sets the
    /// static pair to null after hiding it.
    /// </summary>
    public CLProjectee_Cube()
    {
      m_Type = PROJECT_TYPE.CUBE;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().PCubeMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("Default");

      Reset();
    }
  }
  /// <summary>
  /// Stereo cube built from PCubeMeshLeft and PCubeMeshRight. Like the single cube, it relies on
  /// the base DeActive.
  /// </summary>
  public class CLProjectee_Cube_Dual : CLProjecteeBase
  {
    public CLProjectee_Cube_Dual()
    {
      m_Type = PROJECT_TYPE.CUBE_DUAL;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_right.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      m_right.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().PCubeMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("LeftView");

      rightMesh = GetMeshDataManger().PCubeMeshRight;
      m_right = rightMesh.OrgMeshObj;
      m_right.layer = LayerMask.NameToLayer("RightView");

      Reset();
    }
  }
  /// <summary>
  /// TalroVex_360 on PTalroVexMeshLeft. Its DeActive hides m_left without clearing it.
  /// </summary>
  public class CLProjectee_TalroVexPanorame : CLProjecteeBase
  {
    public CLProjectee_TalroVexPanorame()
    {
      m_Type = PROJECT_TYPE.TalroVex_360;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
    }

    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().PTalroVexMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("Default");

      Reset();
    }
  }
  public class CLProjectee_TalroVexPanorame_Dual : CLProjecteeBase
  {
    public CLProjectee_TalroVexPanorame_Dual()
    {
      m_Type = PROJECT_TYPE.TalroVex_360_Dual;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_right.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      m_right.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      
      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
    }

    public override void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
      if (m_right != null)
      {
        m_right.SetActive(false);
      }
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().PTalroVexMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("LeftView");

      // The right mesh comes from PTalroVexRight, read straight from the singleton instead of
      // through GetMeshDataManger.
      rightMesh = LMeshDataManager.Instance().PTalroVexRight;
      m_right = rightMesh.OrgMeshObj;
      m_right.layer = LayerMask.NameToLayer("RightView");

      Reset();
    }
  }

  /// <summary>
  /// Flat plane on PNormalPlaneMeshLeft for a single screen, using the base DeActive.
  /// </summary>
  public class CLProjectee_Plane : CLProjecteeBase
  {
    public CLProjectee_Plane()
    {
      m_Type = PROJECT_TYPE.PLANE;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().PNormalPlaneMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("Default");

      Reset();
    }
  }
  /// <summary>
  /// Stereo plane: PNormalPlaneMeshLeft and PNormalPlaneMeshRight get one shared texture and sit on
  /// LeftView and RightView.
  /// </summary>
  public class CLProjectee_Plane_Dual : CLProjecteeBase
  {
    public CLProjectee_Plane_Dual()
    {
      m_Type = PROJECT_TYPE.PLANE_DUAL;
    }

    public override void Active(Texture2D tex)
    {
      Init();

      m_left.SetActive(true);
      m_right.SetActive(true);
      m_left.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
      m_right.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);

      LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.VR_STAND_SCREEN);
    }

    void Init()
    {
      leftMesh = GetMeshDataManger().PNormalPlaneMeshLeft;
      m_left = leftMesh.OrgMeshObj;
      m_left.layer = LayerMask.NameToLayer("LeftView");

      rightMesh = GetMeshDataManger().PNormalPlaneMeshRight;
      m_right = rightMesh.OrgMeshObj;
      m_right.layer = LayerMask.NameToLayer("RightView");

      Reset();
    }
  }

}
