/*
 * Builds an open strip mesh whose points lie at distance 1 from the y axis, at heights 1 and -1,
 * then places it with a fixed scale and yaw. Constructors either build through the inherited
 * Create(name) or clone a given mesh and pass it to CreateObj(name).
 */
using UnityEngine;

namespace OBMENEX
{
    public class PanorameHalfCylinderMesh : PBaseMesh
    {
        /// <summary>
        /// Points per ring. The angle step is PI/(CLIPNUM-1), so i=0 lands on angle 0 and
        /// i=CLIPNUM-1 lands on PI; values below 2 break the step.
        /// </summary>
        private static int CLIPNUM = 40;

        public PanorameHalfCylinderMesh()
        {
            Create("Projectee_Cylinder360_Left");
        }

        public PanorameHalfCylinderMesh(string name)
        {
            Create(name);
        }

        public PanorameHalfCylinderMesh(PanorameHalfCylinderMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public PanorameHalfCylinderMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            // Vertices have radius 1 and height -1..1, so this scale gives radius 20 and y from
            // -10 to 10.
            m_MeshObj.transform.localScale = new Vector3(20, 10, 20);
            m_MeshObj.transform.eulerAngles = new Vector3(0f, 270, 0);
        }

        protected override void CreateMesh()
        {
            m_Mesh = new Mesh();
            // Four rings of CLIPNUM points, each at (sin a, y, cos a) with a = PI*i/(CLIPNUM-1).
            // Rings 0 and 1 sit at y=1 and rings 2 and 3 at y=-1; only rings 1 and 2 are indexed
            // by the triangles.
            Vector3[] points = new Vector3[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                points[i] = new Vector3(Mathf.Sin(PI * i / (CLIPNUM - 1)), 1, Mathf.Cos(PI * i / (CLIPNUM - 1)));
                points[CLIPNUM + i] = new Vector3(Mathf.Sin(PI * i / (CLIPNUM - 1)), 1, Mathf.Cos(PI * i / (CLIPNUM - 1)));
                points[CLIPNUM * 2 + i] = new Vector3(Mathf.Sin(PI * i / (CLIPNUM - 1)), -1, Mathf.Cos(PI * i / (CLIPNUM - 1)));
                points[CLIPNUM * 3 + i] = new Vector3(Mathf.Sin(PI * i / (CLIPNUM - 1)), -1, Mathf.Cos(PI * i / (CLIPNUM - 1)));
            }
            m_Mesh.vertices = points;

            Vector2[] uvs = new Vector2[CLIPNUM * 4 + 2];
            for (int i = 0; i < CLIPNUM; i++)
            {
                uvs[i] = new Vector2(Mathf.Sin(PI * i / (CLIPNUM - 1)), Mathf.Sin(PI * i / (CLIPNUM - 1)));
                // On the indexed rings, u runs linearly from 0 to 1 along the arc and v is 1 on
                // top and 0 on the bottom; with CLIPNUM 40, point i=13 gets u=1/3.
                uvs[CLIPNUM + i] = new Vector2(i / (float)(CLIPNUM - 1), 1);
                uvs[CLIPNUM * 2 + i] = new Vector2(i / (float)(CLIPNUM - 1), 0);
                uvs[CLIPNUM * 3 + i] = new Vector2(Mathf.Sin(PI * i / (CLIPNUM - 1)), Mathf.Sin(PI * i / (CLIPNUM - 1)));
            }
            m_Mesh.uv = uvs;
            int[] triangs = new int[CLIPNUM*4 * 3];
            // Segment i joins top points C+i and C+i+1 with bottom points 2C+i and 2C+i+1 (C =
            // CLIPNUM). They go into offsets 3..8 of a 12-entry block; for i=0 these are
            // (40,80,41) and (80,81,41).
            for (int i = 0; i < CLIPNUM - 1; i++)
            {
                int j = i * 4 * 3;
                triangs[j + 3] = CLIPNUM + i;
                triangs[j + 4] = CLIPNUM * 2 + i;
                triangs[j + 5] = CLIPNUM + (i + 1);

                triangs[j + 6] = CLIPNUM * 2 + i;
                triangs[j + 7] = CLIPNUM * 2 + (i + 1);
                triangs[j + 8] = CLIPNUM + (i + 1);
            }
            m_Mesh.triangles = triangs;
            // Normals come from the winding above; reversing each triple would flip them and the
            // culled side.
            m_Mesh.RecalculateNormals();
        }
    }
}
