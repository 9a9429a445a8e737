/*
 * Builds a cube projection surface from six faces of four vertices each; no vertex is shared
 * between faces, so each face carries its own UV patch. CreateMesh places vertices on the cube
 * from -1 to 1, lays the UVs out as a three-column by two-row atlas and adds two triangles per
 * face. ResetMeshUV later replaces the UVs with either that atlas or a layout of six stacked
 * bands. The constructors either generate everything through Create, or clone another cube's mesh
 * and only create the object.
 */
using UnityEngine;

namespace OBMENEX
{
    public class PanorameCubeMesh : PBaseMesh
    {
        /// <summary>
        /// Each face has a 2 by 2 grid of vertices, so the j/(LIENUM-1) and k/(HANGNUM-1) terms
        /// below are just 0 or 1. That gives 4 vertices per face (PERPLANENUM) and 24 in all.
        /// </summary>
        private const int LIENUM = 2;
        private const int HANGNUM = 2;
        private const int PERPLANENUM = 4;
        /// <summary>
        /// This constructor always uses the left object name.
        /// </summary>
        public PanorameCubeMesh()
        {
            Create("Projectee_Cube_Left");
        }
        public PanorameCubeMesh(string name)
        {
            Create(name);
        }

        /// <summary>
        /// Reuses the twin's geometry without calling CreateMesh. The clone gets vertices,
        /// triangles and UVs but no recalculated normals.
        /// </summary>
        public PanorameCubeMesh(PanorameCubeMesh org, string name)
        {
            m_Mesh = CloneMesh(org.GetMesh());
            CreateObj(name);
        }
        public PanorameCubeMesh(Mesh sourceMesh, string name)
        {
            m_Mesh = CloneMesh(sourceMesh);
            CreateObj(name);
        }

        /// <summary>
        /// A type of 0 gives the 3x2 atlas and 1 gives the six-band layout; any other value leaves
        /// all 24 UVs at (0,0). The new UVs replace those on m_Mesh, and the mesh is then
        /// reassigned to the object's filter.
        /// </summary>
        public override void ResetMeshUV(int type)
        {
            Vector2[] uvs = new Vector2[6 * PERPLANENUM];
            float _Trisection = 1.0f / 3;
            float _HalfSection = 0.5f;
            float _SixSection = 1.0f / 6;
            for (int i = 0; i < 6; i++)//遍历每个面
            {
                for (int j = 0; j < LIENUM; j++)//遍历每行
                {
                    for (int k = 0; k < HANGNUM; k++)//遍历每列
                    {
                        if (type == 0)
                        {
                            int index = i * PERPLANENUM + j * HANGNUM + k;
                            switch (i)
                            {
                                case 0://前
                                    // Type 0 cells: the front is U 1/3..2/3, V 0.5..1. Left (U
                                    // 0..1/3) and right (U 2/3..1) complete the upper row, while
                                    // top, bottom and back fill the lower row from left to right.
                                    // Example: front vertex j=1, k=1 maps to (2/3, 1).
                                    uvs[index] = new Vector2(_Trisection + _Trisection * j * 1.0f / (LIENUM - 1), _HalfSection + _HalfSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                                case 1://左
                                    uvs[index] = new Vector2(_Trisection * k * 1.0f / (HANGNUM - 1), 1 - _HalfSection * j * 1.0f / (LIENUM - 1));
                                    break;
                                case 2://右
                                    uvs[index] = new Vector2(1 - _Trisection * k * 1.0f / (HANGNUM - 1), _HalfSection + _HalfSection * j * 1.0f / (LIENUM - 1));
                                    break;
                                case 3://上
                                    uvs[index] = new Vector2(_Trisection * j * 1.0f / (LIENUM - 1), _HalfSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                                case 4://下
                                    uvs[index] = new Vector2(_Trisection + _Trisection * j * 1.0f / (LIENUM - 1), _HalfSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                                case 5://后
                                    uvs[index] = new Vector2(2 * _Trisection + _Trisection * j * 1.0f / (LIENUM - 1), _HalfSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                            }
                        }
                        else if (type == 1)
                        {
                            int index = i * PERPLANENUM + j * HANGNUM + k;
                            switch (i)
                            {
                                case 0://前
                                    // Type 1 gives each face the full width and a band 1/6 high:
                                    // bottom 0..1/6, top 1/6..1/3, back 1/3..1/2, right 1/2..2/3,
                                    // front 2/3..5/6, left 5/6..1. Example: front vertex j=0, k=1
                                    // maps to (0, 5/6).
                                    uvs[index] = new Vector2(j * 1.0f / (LIENUM - 1), 2 * _Trisection + _SixSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                                case 1://左
                                    uvs[index] = new Vector2(k * 1.0f / (HANGNUM - 1), 1 - _SixSection * j * 1.0f / (LIENUM - 1));
                                    break;
                                case 2://右
                                    uvs[index] = new Vector2(1 - k * 1.0f / (HANGNUM - 1), _HalfSection + _SixSection * j * 1.0f / (LIENUM - 1));
                                    break;
                                case 3://上
                                    uvs[index] = new Vector2(j * 1.0f / (LIENUM - 1), _SixSection + _SixSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                                case 4://下
                                    uvs[index] = new Vector2(j * 1.0f / (LIENUM - 1), _SixSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                                case 5://后
                                    uvs[index] = new Vector2(j * 1.0f / (LIENUM - 1), _Trisection + _SixSection * k * 1.0f / (HANGNUM - 1));
                                    break;
                            }
                        }

                    }
                }
            }
            m_Mesh.uv = uvs;
            // m_MeshObj must already exist here, which holds once any constructor has run.
            m_MeshObj.GetComponent<MeshFilter>().mesh = m_Mesh;
        }

        /// <summary>
        /// Returns at once when m_Mesh is already set, so a mesh assigned earlier is kept.
        /// </summary>
        protected override void CreateMesh()
        {
            if (m_Mesh != null)
                return;
            m_Mesh = new Mesh();
            //顶点数据
            Vector3[] vertices = new Vector3[6 * PERPLANENUM];
            
            for (int i = 0; i < 6; i++)//遍历每个面
            {
                for (int j = 0; j < LIENUM; j++)//遍历每行
                {
                    for (int k = 0; k < HANGNUM; k++)//遍历每列
                    {
                        // The index packs face first, then j, then k. Example: face 2, j=1, k=0 is
                        // index 10.
                        int index = i * PERPLANENUM + j * HANGNUM + k;
                        switch (i)
                        {
                            case 0://前
                                // The front face lies on z = 1, with x taken from j and y from k.
                                // Every face keeps one coordinate fixed at plus or minus 1.
                                vertices[index] = new Vector3(-1 + 2 * j * 1.0f / (LIENUM - 1), -1 + 2 * k * 1.0f / (HANGNUM - 1), 1);
                                break;
                            case 1://左
                                vertices[index] = new Vector3(-1, 1 - 2 * j * 1.0f / (LIENUM - 1), -1 + 2 * k * 1.0f / (HANGNUM - 1));
                                break;
                            case 2://右
                                vertices[index] = new Vector3(1, -1 + 2 * j * 1.0f / (LIENUM - 1), -1 + 2 * k * 1.0f / (HANGNUM - 1));
                                break;
                            case 3://上
                                vertices[index] = new Vector3(-1 + 2 * j * 1.0f / (LIENUM - 1), 1, 1 - 2 * k * 1.0f / (HANGNUM - 1));
                                break;
                            case 4://下
                                vertices[index] = new Vector3(-1 + 2 * j * 1.0f / (LIENUM - 1), -1, -1 + 2 * k * 1.0f / (HANGNUM - 1));
                                break;
                            case 5://后
                                vertices[index] = new Vector3(1 - 2 * j * 1.0f / (LIENUM - 1), -1 + 2 * k * 1.0f / (HANGNUM - 1), -1);
                                break;
                        }
                    }
                }
            }
            m_Mesh.vertices = vertices;
            //UV数据
            Vector2[] uvs = new Vector2[6 * PERPLANENUM];
            // These are the same 3x2 atlas values as ResetMeshUV type 0.
            float _Trisection = 1.0f / 3;
            float _HalfSection = 0.5f;
            for (int i = 0; i < 6; i++)//遍历每个面
            {
                for (int j = 0; j < LIENUM; j++)//遍历每行
                {
                    for (int k = 0; k < HANGNUM; k++)//遍历每列
                    {
                        int index = i * PERPLANENUM + j * HANGNUM + k;
                        switch (i)
                        {
                            case 0://前
                                uvs[index] = new Vector2(_Trisection + _Trisection * j * 1.0f / (LIENUM - 1), _HalfSection + _HalfSection * k * 1.0f / (HANGNUM - 1));
                                break;
                            case 1://左
                                uvs[index] = new Vector2(_Trisection * k * 1.0f / (HANGNUM - 1), 1 - _HalfSection * j * 1.0f / (LIENUM - 1));
                                break;
                            case 2://右
                                uvs[index] = new Vector2(1 - _Trisection * k * 1.0f / (HANGNUM - 1), _HalfSection + _HalfSection * j * 1.0f / (LIENUM - 1));
                                break;
                            case 3://上
                                uvs[index] = new Vector2(_Trisection * j * 1.0f / (LIENUM - 1), _HalfSection * k * 1.0f / (HANGNUM - 1));
                                break;
                            case 4://下
                                uvs[index] = new Vector2(_Trisection + _Trisection * j * 1.0f / (LIENUM - 1), _HalfSection * k * 1.0f / (HANGNUM - 1));
                                break;
                            case 5://后
                                uvs[index] = new Vector2(2 * _Trisection + _Trisection * j * 1.0f / (LIENUM - 1), _HalfSection * k * 1.0f / (HANGNUM - 1));
                                break;
                        }
                    }
                }
            }
            m_Mesh.uv = uvs;
            //三角面数据
            int[] triangles = new int[36];
            // The 36 indices are 6 faces x 2 triangles x 3, at a stride of 6 per face. This only
            // fits one quad per face, so changing LIENUM or HANGNUM would need both the array size
            // and the stride changed.
            int stride = 6;//每个面顶点数
            for (int i = 0; i < 6; i++)
            {
                //1个面下的每个正方形面
                for (int j = 0; j < LIENUM - 1; j++)
                {
                    for (int k = 0; k < HANGNUM - 1; k++)
                    {
                        // With j and k both 0, this is 6*i, the face's first slot. Each face's
                        // vertices v0..v3 are base+0..3, written as triangles (v0, v2, v1) and
                        // (v3, v1, v2), which share the v1-v2 edge. Example: face 1 uses 4, 6, 5
                        // and 7, 5, 6.
                        int triIndex = stride * i + (j * HANGNUM * 1 + k * 2) * 3;
                        //顶点1
                        triangles[triIndex] = PERPLANENUM * i + j * HANGNUM + k;
                        //顶点3
                        triangles[triIndex + 1] = PERPLANENUM * i + (j + 1) * HANGNUM + k;
                        //顶点2
                        triangles[triIndex + 2] = PERPLANENUM * i + j * HANGNUM + k + 1;
                        //顶点4
                        triangles[triIndex + 3] = PERPLANENUM * i + (j + 1) * HANGNUM + k + 1;
                        //顶点2
                        triangles[triIndex + 4] = PERPLANENUM * i + j * HANGNUM + k + 1;
                        //顶点3
                        triangles[triIndex + 5] = PERPLANENUM * i + (j + 1) * HANGNUM + k;
                    }
                }
            }
            m_Mesh.triangles = triangles;
            // Normals are derived from the triangle winding. Because no vertex is shared between
            // faces, they stay flat across each face.
            m_Mesh.RecalculateNormals();
        }
    }
}
