/*
 * Base for objects that show a texture on a projection mesh. A subclass's Active chooses the mesh
 * objects, and the shared helpers then retexture, query, hide or move them. m_left and m_right are
 * static, so every instance reads and writes one common pair, and the most recent Active decides
 * what DeActive and the transform helpers act on. Reset must run after the meshes are picked so
 * that lrender and rrender point at their renderers.
 */
using UnityEngine;
using OBMENEX;

namespace OBMENEX
{
  public class CLProjecteeBase
  {
    //放映对象
    public PROJECT_TYPE m_Type;
    /// <summary>
    /// Shared by all instances: a subclass's Init overwrites it, and the base DeActive sets it back
    /// to null.
    /// </summary>
    public static GameObject m_left;
    public static GameObject m_right;

    protected PBaseMesh leftMesh;
    protected PBaseMesh rightMesh;

    protected MeshRenderer lrender;
    protected MeshRenderer rrender;

    public CLProjecteeBase()
    {
    }

    public virtual void Active(Texture2D tex)
    {
      
    }

    /// <summary>
    /// Active runs first so that leftMesh exists. The UV layout in stype is then applied to the
    /// left mesh only, and -1 keeps the current UVs.
    /// </summary>
    public virtual void Active(Texture2D tex, int stype)
    {
      Active(tex);

      if(stype != -1 && leftMesh != null)
      {
        leftMesh.ResetMeshUV(stype);
      }
    }

    public virtual void DeActive()
    {
      if (m_left != null)
      {
        m_left.SetActive(false);
      }
      if (m_right != null)
      {
        m_right.SetActive(false);
      }
      // With the shared pair cleared, SetPosition, SetRotation and SetScale do nothing until the
      // next Active assigns new objects.
      m_left = null;
      m_right = null;
    }

    public virtual void UpdateTex(Texture2D tex)
    {
      if (lrender != null)
      {
        lrender.material.SetTexture("_MainTex", tex);
      }

      if (rrender != null)
      {
        rrender.material.SetTexture("_MainTex", tex);
      }
    }

    public virtual string UpdateGetTexName()
    {
      // When both sides have a texture, the right renderer's name is returned. An empty string
      // means neither side has one.
      if (rrender != null
       && rrender.material != null
       && rrender.material.mainTexture != null)
      {
        return rrender.material.mainTexture.name;
      }
      else if (lrender != null
       && lrender.material != null
       && lrender.material.mainTexture != null)
      {
        return lrender.material.mainTexture.name;
      }

      return string.Empty;
    }

    /// <summary>
    /// Called at the end of each subclass Init. A side whose mesh is null keeps its previous
    /// renderer reference.
    /// </summary>
    protected void Reset()
    {
      if (leftMesh != null)
      {
        leftMesh.ResetObjTrans();
        lrender = leftMesh.OrgMeshObj.GetComponent<MeshRenderer>();
      }
      if (rightMesh != null)
      {
        rightMesh.ResetObjTrans();
        rrender = rightMesh.OrgMeshObj.GetComponent<MeshRenderer>();
      }
    }

    protected LMeshDataManager GetMeshDataManger()
    {
      return LMeshDataManager.Instance();
    }


    #region Ext

    public void SetPosition(Vector3 pos)
    {
      // Inactive objects are skipped, so a hidden mesh keeps its old transform.
      if (m_left != null && m_left.activeSelf)
      {
        m_left.transform.position = pos;
      }
      if (m_right != null && m_right.activeSelf)
      {
        m_right.transform.position = pos;
      }
    }

    public void SetRotation(Vector3 rot) 
    {
      if (m_left != null && m_left.activeSelf)
      {
        m_left.transform.eulerAngles = rot;
      }
      if (m_right != null && m_right.activeSelf)
      {
        m_right.transform.eulerAngles = rot;
      }
    }

    public void SetScale(Vector3 scale) 
    {
      if (m_left != null && m_left.activeSelf)
      {
        m_left.transform.localScale = scale;
      }
      if (m_right != null && m_right.activeSelf)
      {
        m_right.transform.localScale = scale;
      }
    }

    #endregion
  }
}
