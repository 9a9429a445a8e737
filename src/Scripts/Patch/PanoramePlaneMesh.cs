/*
 * Builds a flat square of side 2 in the z=0 plane from a 2 by 2 grid and places it at z=10 with
 * scale 5. The vertex, UV and triangle passes share the row-major index row*LIENUM + column.
 * Constructors build through the inherited Create(name) or clone a given mesh and pass it to
 * CreateObj(name).
 */
using UnityEngine;

namespace OBMENEX
{
    public class PanoramePlaneMesh :PBaseMesh
    {
        /// <summary>
        /// With both counts at 2 the grid is one quad; each step divides by count-1, so neither may
        /// drop below 2.
        /// </summary>
        const int LIENUM = 2;
        const int HANGNUM = 2;

        public PanoramePlaneMesh()
        {
            Create("Projectee_Plane_Left");
        }

        public PanoramePlaneMesh(string name)
        {
            Create(name);
        }

        public PanoramePlaneMesh(PanoramePlaneMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public PanoramePlaneMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        public override void ResetObjTrans()
        {
            base.ResetObjTrans();
            // Once scaled, the square spans -5..5 in local x and y.
            m_MeshObj.transform.localScale = new Vector3(5, 5, 5);
            m_MeshObj.transform.position = new Vector3(0,0,10);
        }

        protected override void CreateMesh()
        {
            if (m_Mesh != null)
                return;

            m_Mesh = new Mesh();
            Vector3[] points = new Vector3[LIENUM * HANGNUM];
            for (int i = 0; i < HANGNUM; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    // Row i drives x and column j drives y, each mapped to -1..1, so indices 0..3
                    // are (-1,-1), (-1,1), (1,-1) and (1,1).
                    points[i * LIENUM + j] = new Vector3(-1 + (2 * i) / (float)(HANGNUM - 1), -1 + (2 * j) / (float)(LIENUM - 1), 0);
                }
            }
            m_Mesh.vertices = points;
            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < HANGNUM; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    // Each corner's UV is its position moved from -1..1 into 0..1.
                    uvs[i * LIENUM + j] = new Vector2(i / (float)(HANGNUM - 1), j * 1f / (LIENUM - 1));
                }
            }
            m_Mesh.uv = uvs;
            int[] triangs = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int i = 0; i < HANGNUM - 1; i++)
            {
                for (int j = 0; j < LIENUM - 1; j++)
                {
                    int k = (i * 2 * (HANGNUM - 1) + j * 2) * 3;
                    // For the single quad k=0, giving triangles (0,2,1) and (3,1,2). Seen from -z,
                    // both run clockwise, which is Unity's front-facing order.
                    triangs[k] = i * LIENUM + j;
                    triangs[k + 1 ] = (i + 1) * LIENUM + j;
                    triangs[k + 2 ] = i * LIENUM + j + 1;

                    triangs[k + 3 ] = (i + 1) * LIENUM + j + 1;
                    triangs[k + 4 ] = i * LIENUM + j + 1;
                    triangs[k + 5 ] = (i + 1) * LIENUM + j;
                }
            }
            m_Mesh.triangles = triangs;
            m_Mesh.RecalculateNormals();
        }
    }
}
