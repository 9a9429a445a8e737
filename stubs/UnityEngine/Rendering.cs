// Stand-in for Unity's rendering types; nothing is drawn. Meshes keep their arrays and hand out copies, textures
// keep their pixels (allocated when first used), materials keep their textures, Shader.Find knows the shaders
// declared in the project's .shader files copied beside the program, and cameras only do their maths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat m_Format;
        byte[] m_Data;
        static Texture2D s_Black;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_Format = format;
            name = string.Empty;
        }

        public static Texture2D blackTexture
        {
            get
            {
                if (s_Black == null)
                {
                    s_Black = new Texture2D(4, 4) { name = "UnityBlack" };
                    s_Black.SetPixels(Enumerable.Repeat(new Color(0, 0, 0, 0), 16).ToArray());
                }
                return s_Black;
            }
        }

        int Bpp { get { return (int)m_Format; } }
        byte[] Data { get { return m_Data ?? (m_Data = new byte[width * height * Bpp]); } }

        public void LoadRawTextureData(byte[] data)
        {
            // The mipChain argument is ignored and only the base level is expected and copied,
            // whereas Unity also requires the data of every mip level when the texture has
            // mipmaps, as the two-argument constructor gives it.
            if (data.Length < width * height * Bpp)
                throw new InvalidOperationException("LoadRawTextureData: not enough data provided (will result in overread).");
            Buffer.BlockCopy(data, 0, Data, 0, width * height * Bpp);
        }

        /// <summary>
        /// Does nothing, because nothing is drawn; in Unity this uploads the changed pixels to the
        /// GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>The block's pixels row by row, from its bottom row up, as Unity keeps them.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds");
            Color[] colors = new Color[blockWidth * blockHeight];
            byte[] d = Data;
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    int i = ((y + row) * width + x + col) * Bpp;
                    colors[row * blockWidth + col] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, Bpp == 4 ? d[i + 3] / 255f : 1f);
                }
            }
            return colors;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != width * height)
                throw new ArgumentException("Array size must be at least width*height");
            byte[] d = Data;
            for (int p = 0; p < colors.Length; p++)
            {
                Color c = colors[p];
                d[p * Bpp] = ToByte(c.r); d[p * Bpp + 1] = ToByte(c.g); d[p * Bpp + 2] = ToByte(c.b);
                if (Bpp == 4) d[p * Bpp + 3] = ToByte(c.a);
            }
        }

        static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255f); }

        /// <summary>A texture for a PNG or JPEG file: its name and size (the pixels are not decoded).</summary>
        internal static Texture2D FromImageFile(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int w = 0, h = 0;
            if (b.Length > 24 && b[0] == 0x89 && b[1] == (byte)'P')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            }
            else
            {
                for (int i = 2; i + 9 < b.Length; )
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    int marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC2)
                    {
                        h = b[i + 5] << 8 | b[i + 6];
                        w = b[i + 7] << 8 | b[i + 8];
                        break;
                    }
                    i += 2 + (b[i + 2] << 8 | b[i + 3]);
                }
            }
            return new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is kept as given, normalized, whereas Unity's Sprite.pivot reports it in
            // pixels within the rect, e.g. pivot (0.5, 0.5) on a 100 by 50 rect reads back as (50,
            // 25) in Unity.
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    public sealed class Shader : Object
    {
        static List<string> s_Names;

        /// <summary>A shader declared as Shader "name" in a .shader file of the project; null when there is none.</summary>
        public static Shader Find(string name)
        {
            if (s_Names == null)
            {
                s_Names = new List<string>();
                foreach (string f in ProjectFiles.All(".shader"))
                {
                    Match m = Regex.Match(File.ReadAllText(f), "Shader\\s+\"([^\"]+)\"");
                    if (m.Success) s_Names.Add(m.Groups[1].Value);
                }
            }
            // Unity's built-in shaders are not known here, so a name such as "Standard" gives null
            // unless a project file declares it, and each call makes a new Shader instead of
            // returning the same one.
            return s_Names.Contains(name) ? new Shader { name = name } : null;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        public Shader shader { get; private set; }

        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException("shader");
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            // Only textures are copied, because this material keeps nothing else, whereas Unity
            // copies every property of the source material.
            foreach (KeyValuePair<string, Texture> t in source.m_Textures) m_Textures[t.Key] = t.Value;
        }

        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name)
        {
            Texture t;
            return m_Textures.TryGetValue(name, out t) ? t : null;
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
    }

    public struct BoneWeight
    {
        public int boneIndex0;
        public float weight0;
    }

    public struct CombineInstance
    {
        public Mesh mesh;
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];

        public Mesh() { name = string.Empty; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
        public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = (BoneWeight[])value.Clone(); } }
        public Matrix4x4[] bindposes { get { return (Matrix4x4[])m_Bindposes.Clone(); } set { m_Bindposes = (Matrix4x4[])value.Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        /// <summary>Joins the meshes into this one (their transforms are not applied).</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                int offset = v.Count;
                v.AddRange(ci.mesh.m_Vertices);
                uvs.AddRange(ci.mesh.m_Uv);
                t.AddRange(ci.mesh.m_Triangles.Select(i => i + offset));
            }
            m_Vertices = v.ToArray();
            m_Uv = uvs.ToArray();
            m_Triangles = t.ToArray();
            // Normals are recomputed from the joined triangles instead of being taken from the
            // source meshes as Unity does, mergeSubMeshes and useMatrices are ignored, and bone
            // weights and bind poses of this mesh are left as they were.
            RecalculateNormals();
        }

        internal Mesh Copy()
        {
            Mesh m = (Mesh)MemberwiseClone();
            m.m_Destroyed = false;
            m.name = name + " Instance";
            return m;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

        /// <summary>As in Unity: the first read after a mesh is assigned returns a copy, which the filter then holds.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_Instanced)
                {
                    m_Mesh = m_Mesh.Copy();
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material m_Material;
        bool m_Instanced;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }

        /// <summary>As in Unity: the first read makes the renderer's own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !m_Instanced)
                {
                    m_Material = new Material(m_Material);
                    m_Instanced = true;
                }
                return m_Material;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; }
        public Mesh sharedMesh { get; set; }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.3f;
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.s_Objects)
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && go.tag == "MainCamera" && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        /// <summary>A screen point (pixels, z = distance from the camera) to the world, through this perspective camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            float aspect = Screen.width / (float)Screen.height;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * h * aspect, (p.y / Screen.height * 2 - 1) * h, p.z);
            // Aspect and pixel sizes come from Screen rather than the camera's own viewport, and
            // only the perspective case is handled.
            return transform.position + transform.rotation * local;
        }
    }
}
