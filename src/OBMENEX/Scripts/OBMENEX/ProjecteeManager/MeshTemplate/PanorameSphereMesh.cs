/*
 * Builds a unit sphere as HANGNUM rings of LIENUM vertices, running from the top pole to the
 * bottom one, with each ring making one full turn and UVs that spread a whole texture over it.
 * CreateMesh returns early once m_Mesh is set, so it never overwrites a mesh that the copy
 * constructor cloned in.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 360度球面：与半球相同，绕一整圈
    /// </summary>
    public class PanorameSphereMesh : PBaseMesh
    {
        const int LIENUM = 100;
        const int HANGNUM = 50;

        public PanorameSphereMesh(string name)
        {
            Create(name);
        }

        public PanorameSphereMesh(PanorameSphereMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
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
                    // θ = π·i/49 runs pole to pole (i = 0 gives (0, 1, 0)) and φ = 2π·j/99 makes a
                    // full turn; j = 0 and j = 99 land on the same point, a seam column that lets
                    // u be 1 on one side and 0 on the other.
                    points[i * LIENUM + j] = new Vector3(Mathf.Sin(PI * i / (HANGNUM - 1)) * Mathf.Cos(2 * PI * j / (LIENUM - 1)), Mathf.Cos(PI * i / (HANGNUM - 1)), Mathf.Sin(PI * i / (HANGNUM - 1)) * Mathf.Sin(2 * PI * j / (LIENUM - 1)));
                }
            }
            m_Mesh.vertices = points;
            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < HANGNUM; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    uvs[i * LIENUM + j] = new Vector2(1f - j * 1f / (LIENUM - 1), 1 - i * 1f / (HANGNUM - 1));
                }
            }
            m_Mesh.uv = uvs;
            // 49 × 99 quads of two triangles with three indices each give 29,106 entries; the
            // 5,000 vertices stay under the 65,535 that a 16-bit index buffer allows.
            int[] triangs = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int i = 0; i < HANGNUM - 1; i++)
            {
                for (int j = 0; j < LIENUM - 1; j++)
                {
                    int k = (i * (LIENUM - 1) + j) * 2 * 3;
                    triangs[k] = (i + 1) * LIENUM + j;
                    triangs[k + 1] = i * LIENUM + j;
                    triangs[k + 2] = i * LIENUM + j + 1;

                    triangs[k + 3] = (i + 1) * LIENUM + j + 1;
                    triangs[k + 4] = (i + 1) * LIENUM + j;
                    triangs[k + 5] = i * LIENUM + j + 1;
                }
            }
            m_Mesh.triangles = triangs;
            m_Mesh.RecalculateNormals();
        }
    }
}
