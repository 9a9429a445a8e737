/*
 * Declares UnityEvent subclasses for int, bool and DEVICE_TYPE payloads, plus mappers that rewrite
 * a mesh's UVs to match how an image is laid out. ResetUVMap is the single entry point: the normal
 * layout leaves the UVs as they are, and the left-right layout squeezes each eye's U coordinate
 * into its own half of the texture.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using OBMENEX;

namespace OBMENEX
{
  /// <summary>
  /// 自定义事件
  /// </summary>
  public class IntUnityEvent : UnityEvent<int> { }
  public class BoolUnityEvent : UnityEvent<bool> { }
  public class CustomDeviceUnityEvent : UnityEvent<DEVICE_TYPE> { }

  public class ImgLayout_BaseMapper
  {
    protected IMG_LAYOUT_FORMAT format;

    public ImgLayout_BaseMapper()
    {
    }

    public IMG_LAYOUT_FORMAT Format
    {
      get
      {
        return format;
      }
    }

    public virtual void ResetUVMap(GameObject left, GameObject right)
    {

    }
  }

  public class ImgNormalLayout_Mapper : ImgLayout_BaseMapper
  {
    public ImgNormalLayout_Mapper()
    {
      format = IMG_LAYOUT_FORMAT.NORMAL;
    }

    public override void ResetUVMap(GameObject left, GameObject right)
    {
      
    }
  }
  public class ImgLRLayout_Mapper : ImgLayout_BaseMapper
  {
    public ImgLRLayout_Mapper()
    {
      format = IMG_LAYOUT_FORMAT.DUAL_LR;
    }

    public override void ResetUVMap(GameObject left, GameObject right)
    {
      // Each side is optional, and a null object is skipped. MeshFilter.mesh returns a mesh
      // instance belonging to that object, so the edit does not reach the shared mesh asset.
      if(left != null)
      {
        CgMeshUVLeft(left.GetComponent<MeshFilter>().mesh);
      }
      if(right != null)
      {
        CgMeshUVRight(right.GetComponent<MeshFilter>().mesh);
      }
    }

    void CgMeshUVLeft(Mesh mesh)
    {
      if(mesh == null)
      {
        return;
      }

      // mesh.uv hands back a copy, so the changes take effect only when the array is assigned back
      // below. Repeated calls keep halving U: 0.8 becomes 0.4, then 0.2.
      var uvs = mesh.uv;
      
      for(int i = 0; i < uvs.Length; i++)
      {
        uvs[i] = new Vector2( uvs[i].x * 0.5f, uvs[i].y);
      }

      mesh.uv = uvs;
    }
    void CgMeshUVRight(Mesh mesh)
    {
      if(mesh == null)
      {
        return;
      }
      Vector2[] uvs = mesh.uv;

      for(int i = 0; i < uvs.Length; i++)
      {
        // Shifts U into the right half: u=0 becomes 0.5, u=0.8 becomes 0.9 and u=1 becomes 1.0.
        uvs[i] = new Vector2(0.5f + uvs[i].x * 0.5f, uvs[i].y)  ;
      }

      mesh.uv = uvs;
    }
  }


}
