/*
 * Builds an open cylinder projection surface of 40 columns around the Y axis, radius 1 and height
 * 2. ResetObjTrans then stretches it to a 20 by 10 band turned half a turn about Y. The side wall
 * is made from two of the four vertex rings, with U running 0 to 1 around the cylinder and V from
 * 0 at the bottom to 1 at the top.
 */
using UnityEngine;

namespace OBMENEX
{
    public class PanorameCylinderMesh : PBaseMesh
    {
        public PanorameCylinderMesh()
        {
            Create("Projectee_Cylinder360_Left");
        }
        public PanorameCylinderMesh(string name)
        {
            Create(name);
        }

        public PanorameCylinderMesh(PanorameCylinderMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }
        public PanorameCylinderMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }
            
        /// <summary>
        /// Columns are spaced 2π/(CLIPNUM-1) apart, so column 0 and column 39 sit at the same
        /// angle. They close the seam as separate vertices with U 0 and U 1.
        /// </summary>
        static int CLIPNUM = 40;

        /// <summary>
        /// Keeps the base position, then applies this shape's own scale and a 180 degree turn about
        /// Y.
        /// </summary>
        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            m_MeshObj.transform.localScale = new Vector3(20, 10, 20);
            m_MeshObj.transform.eulerAngles = new Vector3(0, 180, 0);
        }

        protected override void CreateMesh()
        {
			m_Mesh = new Mesh ();

            Vector3[] vertices = new Vector3[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                // Column i sits at angle 2π·i/39. Example: i=10 gives about 1.61 rad, so (sin,
                // cos) is about (0.999, -0.040).
                vertices[i] = new Vector3(Mathf.Sin(2 * PI * i / (CLIPNUM - 1)), 1, Mathf.Cos(2 * PI * i / (CLIPNUM - 1)));
                vertices[CLIPNUM + i] = new Vector3(Mathf.Sin(2 * PI * i / (CLIPNUM - 1)), 1, Mathf.Cos(2 * PI * i / (CLIPNUM - 1)));
                vertices[CLIPNUM * 2 + i] = new Vector3(Mathf.Sin(2 * PI * i / (CLIPNUM - 1)), -1, Mathf.Cos(2 * PI * i / (CLIPNUM - 1)));
                vertices[CLIPNUM * 3 + i] = new Vector3(Mathf.Sin(2 * PI * i / (CLIPNUM - 1)), -1, Mathf.Cos(2 * PI * i / (CLIPNUM - 1)));

            }
            m_Mesh.vertices = vertices;
            Vector2[] uv = new Vector2[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                uv[i] = new Vector2(Mathf.Sin(2 * PI * i / (CLIPNUM - 1)), Mathf.Sin(2 * PI * i / (CLIPNUM - 1)));
                // Ring 1 (top) and ring 2 (bottom) carry the side UVs: U is i/39, and V is 1 at
                // the top and 0 at the bottom.
                uv[CLIPNUM + i] = new Vector2(i * 1.0f / (CLIPNUM - 1), 1);
                uv[CLIPNUM * 2 + i] = new Vector2(i * 1.0f / (CLIPNUM - 1), 0);
                uv[CLIPNUM * 3 + i] = new Vector2(Mathf.Sin(2 * PI * i / (CLIPNUM - 1)), Mathf.Sin(2 * PI * i / (CLIPNUM - 1)));

            }
            m_Mesh.uv = uv;


            int[] triangles = new int[CLIPNUM * 4 * 3];
            for (int i = 0; i < CLIPNUM - 1; i++)
            {
                // Each column owns a 12-slot block, and slots 3 to 8 get the two side triangles
                // that join columns i and i+1. Example: i=0 writes (40, 80, 41) and (80, 81, 41).
                int startindex = i * 4 * 3;
                triangles[startindex + 3] = CLIPNUM + i;
                triangles[startindex + 4] = CLIPNUM * 2 + i;//0,2,1
                triangles[startindex + 5] = CLIPNUM + i + 1;
                triangles[startindex + 6] = CLIPNUM * 2 + i;
                triangles[startindex + 7] = CLIPNUM * 2 + i + 1;//2,1,3
                triangles[startindex + 8] = CLIPNUM + i + 1;
            }
            m_Mesh.triangles = triangles;
            m_Mesh.RecalculateNormals();
        }
    }

}
