/*
 * Builds a textured sphere mesh driven by three bones and hands it to a SkinnedMeshRenderer on a
 * new "SkinSphere" object. A lazily created single instance runs Create once from its private
 * constructor. Create fills vertices, UVs and triangle indices from a LIENUM by HANGNUM grid and
 * recalculates normals. It then assigns a material, per-vertex bone weights, three child bone
 * transforms and their bind poses, and scales the object.
 */
using UnityEngine;

public class HalfPanorameBoll
{
    const float PI = 3.1415925f;
    /// <summary>
    /// The grid is indexed as j * LIENUM + i, with j over HANGNUM rows and i over LIENUM columns,
    /// giving 100 * 100 = 10000 vertices.
    /// </summary>
    const int LIENUM = 100;
    const int HANGNUM = 100;

    public GameObject m_Obj;
    private GameObject m_OrgMesh;
    private SkinnedMeshRenderer m_Renderer;
    Texture2D tex_ = null;
    private Mesh m_Mesh;

    private HalfPanorameBoll()
    {
        Create();
    }

    static HalfPanorameBoll halfSphere = null;

    /// <summary>
    /// Returns the shared instance, creating it (and so the sphere object) on the first call only.
    /// </summary>
    public static HalfPanorameBoll Instance()
    {
        if (halfSphere == null)
        {
            halfSphere = new HalfPanorameBoll();
        }
        return halfSphere;
    }

    public void Show() { }
    void Create()
    {
        // Repeat calls do nothing once the object exists.
        if (m_Obj != null) return;

        m_Obj = new GameObject("SkinSphere");

        Mesh mesh = new Mesh();

        m_Obj.AddComponent<SkinnedMeshRenderer>();
        m_Renderer = m_Obj.GetComponent<SkinnedMeshRenderer>();

        //顶点数据
        Vector3[] vertices = new Vector3[LIENUM * HANGNUM];

        for (int j = 0; j < HANGNUM; j++)
        {
            for (int i = 0; i < LIENUM; i++)
            {
                // Row j sweeps from pole to pole and column i sweeps around the axis. Row j=0
                // gives (0,1,0) and j=99 gives (0,-1,0). Columns i=0 and i=99 land on the same
                // longitude, so the seam is duplicated.
                vertices[j * LIENUM + i] = new Vector3(Mathf.Sin(PI * j / (HANGNUM - 1)) * Mathf.Sin((2 * PI) * i / (LIENUM - 1)), Mathf.Cos(PI * j / (HANGNUM - 1)), Mathf.Sin(PI * j / (HANGNUM - 1)) * Mathf.Cos((2 * PI) * i / (LIENUM - 1)));
            }
        }
        mesh.vertices = vertices;

        //贴图UV坐标
        Vector2[] uv = new Vector2[LIENUM * HANGNUM];
        for (int j = 0; j < HANGNUM; j++)
        {
            for (int i = 0; i < LIENUM; i++)
            {
                // u = 1 - 2*i/99 gives 1 at i=0, about 0.01 at i=49 and -1 at i=99; v falls from 1
                // at the top row to 0 at the bottom.
                uv[j * LIENUM + i] = new Vector2(1 - (i * 1.0f / (LIENUM - 1)) * 2, 1 - (j * 1.0f / (HANGNUM - 1)));
            }
        }
        mesh.uv = uv;

        //网格生成
        int[] vertexsIndex = new int[(HANGNUM - 1) * 2 * (LIENUM - 1) * 3];
        for (int j = 0; j < HANGNUM - 1; j++)
        {
            // Only column strips 0 to 48 get triangles, so the index slots for strips 49 to 98
            // keep their default zeros.
            for (int i = 0; i < 49; i++)
            {
                // Each quad takes six slots: for j=1 and i=2 the offset is (198 + 4) * 3 = 606.
                int m = (j * 2 * (LIENUM - 1) + i * 2) * 3;
                vertexsIndex[m + 0] = j * LIENUM + i;
                vertexsIndex[m + 1] = (j + 1) * LIENUM + i;
                vertexsIndex[m + 2] = j * LIENUM + i + 1;

                vertexsIndex[m + 3] = (j + 1) * LIENUM + i + 1;
                vertexsIndex[m + 4] = j * LIENUM + i + 1;
                vertexsIndex[m + 5] = (j + 1) * LIENUM + i;
            }
        }
        //三角面顶点赋值
        mesh.triangles = vertexsIndex;
        //法线设置
        mesh.RecalculateNormals();

        //赋材质和贴图
        m_Renderer.sharedMaterial = new Material(Shader.Find("Custom/Unlit_SphereInside"));
        tex_ = new Texture2D(400, 400, TextureFormat.RGB24, false);
        tex_.Apply();
        m_Renderer.sharedMaterial.SetTexture("_MainTex", (Texture2D)Resources.Load("Texture/skybox"));


        //bone权重
        BoneWeight[] weight = new BoneWeight[LIENUM * HANGNUM];

        // The first 4950 vertices are the rows nearest y = +1.
        for (int i = 0; i < 4950; i++)
        {
            weight[i].boneIndex0 = 0;
            weight[i].weight0 = 1;
        }
        for (int i = 4950; i < LIENUM * HANGNUM; i++)
        {
            weight[i].boneIndex0 = 1;
            weight[i].weight0 = 1;
        }
        // Runs after the two loops above, so vertices 4950 to 5049 around the middle end up on
        // bone 2.
        for (int i = 4950; i < 5050; i++)
        {
            weight[i].boneIndex0 = 2;
            weight[i].weight0 = 1;
        }
        mesh.boneWeights = weight;


        //创建球模型的骨骼
        Transform[] bones = new Transform[3];
        // Each bind pose maps mesh space into a bone's local space.
        Matrix4x4[] bindPoses = new Matrix4x4[3];

        //下半球骨骼
        bones[0] = new GameObject("Lower").transform;

        //赋予挂载的父物体为球体
        bones[0].parent = m_Obj.transform;

        //赋予下半球骨骼的旋转为none
        bones[0].localRotation = Quaternion.identity;

        //赋予下半球骨骼的位置为1
        bones[0].localPosition = new Vector3(0, 1, 0);

        //下半球骨骼的空间转换
        bindPoses[0] = bones[0].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;


        //上半球骨骼
        bones[1] = new GameObject("Upper").transform;
        bones[1].parent = m_Obj.transform;
        bones[1].localRotation = Quaternion.identity;
        bones[1].localPosition = new Vector3(0, -1, 0);
        bindPoses[1] = bones[1].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;


        //中间骨骼
        bones[2] = new GameObject("Middle").transform;
        bones[2].parent = m_Obj.transform;
        bones[2].localRotation = Quaternion.identity;
        bones[2].localPosition = new Vector3(0, 0, 0);
        bindPoses[2] = bones[2].worldToLocalMatrix * m_Obj.transform.localToWorldMatrix;

        // Bind poses were taken at unit scale. Because the bones are children, this scale also
        // moves them along with the mesh.
        m_Obj.transform.localScale = new Vector3(5f, 5f, 5f);  //球体的本地大小
        m_Obj.GetComponent<Renderer>().material.SetTexture("_MainTex", (Texture2D)Resources.Load("Texture/skybox"));

        m_Renderer.bones = bones;  //运用骨骼

        mesh.bindposes = bindPoses; //每个骨骼的绑定位置

        m_Renderer.sharedMesh = mesh;  //Mesh赋值

    }
}
