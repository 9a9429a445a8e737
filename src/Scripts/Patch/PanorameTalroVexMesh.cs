/*
 * Builds one mesh from two surfaces of unit radius, each made from a 100 by 100 point grid. The
 * left part samples u 0..0.5 of the texture. The right part is the left one turned half a turn
 * about y and samples u 0.5..1. CreateMesh builds each part once into its own field, then merges
 * both into m_Mesh. Constructors build through the inherited Create(name) or clone a given mesh
 * and pass it to CreateObj(name). No placement override is given, so the inherited ResetObjTrans
 * applies.
 */
using UnityEngine;

namespace OBMENEX
{
    public class PanorameTalroVexMesh : PBaseMesh
    {
        /// <summary>
        /// Each part has 10,000 points, so the merged mesh has 20,000, within the 65,535-vertex
        /// limit of Unity's default 16-bit index format. Raising both counts to 182 would exceed
        /// that limit, and neither may go below 2.
        /// </summary>
        const int LIENUM = 100;
        const int HANGNUM = 100;

        /// <summary>
        /// Left part, built at most once by CreateMeshLeft and kept after merging.
        /// </summary>
        private Mesh m_leftMesh;

        private Mesh m_RightMesh;

        public PanorameTalroVexMesh()
        {
            Create("Projectee_TalroVex");
        }

        public PanorameTalroVexMesh(string name)
        {
            Create(name);
        }

        public PanorameTalroVexMesh(PanorameTalroVexMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }

        public PanorameTalroVexMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        protected override void CreateMesh()
        {
            // An existing m_Mesh, such as a clone, is kept unchanged.
            if (m_Mesh != null)
                return;

            m_Mesh = new Mesh();
            // Both parts must exist before the CombineInstance entries read them; their own null
            // checks make repeat calls return at once.
            CreateMeshLeft(); CreateMeshRight();
            CombineInstance[] combine = new CombineInstance[2];
            combine[0].mesh = m_leftMesh;
            combine[1].mesh = m_RightMesh;
            // mergeSubMeshes=true yields a single submesh. useMatrices=false ignores the
            // CombineInstance transforms, so vertices keep their built coordinates. Unity offsets
            // the right part's indices by the left part's 10,000 vertices.
            m_Mesh.CombineMeshes(combine,true,false);
        }

        protected void CreateMeshLeft()
        { 
            if (m_leftMesh != null)
                return;

            m_leftMesh = new Mesh();
            Vector3[] points = new Vector3[LIENUM * HANGNUM];
            for (int i = 0; i < HANGNUM; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    // Same mapping as the other sphere grid: row i sets angle PI*i/(HANGNUM-1),
                    // column j sets PI*j/(LIENUM-1), and every point is at distance 1.
                    points[i * LIENUM + j] = new Vector3(Mathf.Sin(PI * i / (HANGNUM - 1)) * Mathf.Cos(PI * j / (LIENUM - 1)), Mathf.Cos(PI * i / (HANGNUM - 1)), Mathf.Sin(PI * i / (HANGNUM - 1)) * Mathf.Sin(PI * j / (LIENUM - 1)));
                }
            }
            m_leftMesh.vertices = points;
            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < HANGNUM; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    // u is halved, running from 0.5 at column 0 to 0 at column 99.
                    uvs[i * LIENUM + j] = new Vector2( 0.5f * (1 - j * 1f / (LIENUM - 1)), 1 - i * 1f / (HANGNUM - 1));
                }
            }
            m_leftMesh.uv = uvs;
            int[] triangs = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int i = 0; i < HANGNUM - 1; i++)
            {
                for (int j = 0; j < LIENUM - 1; j++)
                {
                    // Offset 6*(i*(HANGNUM-1)+j) packs quads without gaps only while LIENUM equals
                    // HANGNUM.
                    int k = (i * 2 * (HANGNUM - 1) + j * 2) * 3;
                    triangs[k] = (i + 1) * LIENUM + j;
                    triangs[k + 1] = i * LIENUM + j;
                    triangs[k + 2] = i * LIENUM + j + 1;

                    triangs[k + 3] = (i + 1) * LIENUM + j + 1;
                    triangs[k + 4] = (i + 1) * LIENUM + j;
                    triangs[k + 5] = i * LIENUM + j + 1;
                }
            }

            m_leftMesh.triangles = triangs;
            m_leftMesh.RecalculateNormals();
        }

        protected void CreateMeshRight()
        {
            if (m_RightMesh != null)
                return;

            m_RightMesh = new Mesh();
            Vector3[] points = new Vector3[LIENUM * HANGNUM];
            for (int i = 0; i < HANGNUM; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    // Negating both x and z is a half turn about y, not a mirror. So the triangle
                    // order below, identical to the left part, still faces the same way relative
                    // to the surface.
                    points[i * LIENUM + j] = new Vector3(- Mathf.Sin(PI * i / (HANGNUM - 1)) * Mathf.Cos(PI * j / (LIENUM - 1)), Mathf.Cos(PI * i / (HANGNUM - 1)), - Mathf.Sin(PI * i / (HANGNUM - 1)) * Mathf.Sin(PI * j / (LIENUM - 1)));
                }
            }
            m_RightMesh.vertices = points;
            Vector2[] uvs = new Vector2[LIENUM * HANGNUM];
            for (int i = 0; i < HANGNUM; i++)
            {
                for (int j = 0; j < LIENUM; j++)
                {
                    // u runs from 1 at column 0 to 0.5 at column 99, so this part uses only the
                    // texture's right half.
                    uvs[i * LIENUM + j] = new Vector2(0.5f + 0.5f *(1 - j * 1f / (LIENUM - 1)), 1 - i * 1f / (HANGNUM - 1));
                }
            }
            m_RightMesh.uv = uvs;
            int[] triangs = new int[(LIENUM - 1) * (HANGNUM - 1) * 2 * 3];
            for (int i = 0; i < HANGNUM - 1; i++)
            {
                for (int j = 0; j < LIENUM - 1; j++)
                {
                    int k = (i * 2 * (HANGNUM - 1) + j * 2) * 3;
                    triangs[k] = (i + 1) * LIENUM + j;
                    triangs[k + 1] = i * LIENUM + j;
                    triangs[k + 2] = i * LIENUM + j + 1;

                    triangs[k + 3] = (i + 1) * LIENUM + j + 1;
                    triangs[k + 4] = (i + 1) * LIENUM + j;
                    triangs[k + 5] = i * LIENUM + j + 1;
                }
            }

            m_RightMesh.triangles = triangs;
            m_RightMesh.RecalculateNormals();
        }
    }
}
