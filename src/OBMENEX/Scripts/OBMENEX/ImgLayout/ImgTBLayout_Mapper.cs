/*
 * Remaps a stereo pair's UVs for an image whose two views are stacked top and bottom. The left
 * object's mesh is made to sample the upper half of the texture and the right object's mesh the
 * lower half, and U is left unchanged.
 */
using UnityEngine;

namespace OBMENEX
{
    public class ImgTBLayout_Mapper : ImgLayout_BaseMapper
    {
        public ImgTBLayout_Mapper()
        {
            format = IMG_LAYOUT_FORMAT.DUAL_TB;
        }
        public override void ResetUVMap(GameObject left, GameObject right)
        {
            if (left != null)
            {
                CgMeshUVUp(left.GetComponent<MeshFilter>().mesh);
            }
            if (right != null)
            {
                CgMeshUVDown(right.GetComponent<MeshFilter>().mesh);
            }
        }

        void CgMeshUVDown(Mesh mesh)
        {
            if (mesh == null)
                return;
            Vector2[] uvs = mesh.uv;
            for (int i = 0; i < uvs.Length; i++)
            {
                // V is halved in place, so 0 stays 0 and 1 becomes 0.5. A second call on the same
                // mesh halves the already-halved values again.
                uvs[i] = new Vector2(uvs[i].x, uvs[i].y * 0.5f);
            }
            mesh.uv = uvs;
        }
        void CgMeshUVUp(Mesh mesh)
        {
            if (mesh == null)
                return;
            Vector2[] uvs = mesh.uv;
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2(uvs[i].x, 0.5f + uvs[i].y * 0.5f);
            }
            mesh.uv = uvs;
        }
    }
}
