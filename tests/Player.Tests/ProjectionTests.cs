/*
 * Checks the projection objects through the shared ILProjectee manager and the static
 * CLProjecteeBase.m_left and m_right slots. Every PROJECT_TYPE is set up with every
 * IMG_LAYOUT_FORMAT, and its mesh, eye layers, texture, reported device type and UVs are compared
 * with what the NORMAL layout gave. Types whose enum name ends in _DUAL also get a right-eye
 * object. Other tests cover the sphere meshes, transform and texture updates, the two cube UV
 * arrangements, how BaseCtrl maps a media layout onto a projection, the Box_Split strip cutters
 * and the skinned HalfPanorameBoll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Media;
using OBMENEX;
using UnityEngine;
using Xunit;

namespace Player.Tests
{
    public class ProjectionTests : IDisposable
    {
        /// <summary>
        /// Shared by all tests, so state left by one test's SetProjectee is still there for the
        /// next; each test first sets the projection it checks.
        /// </summary>
        static readonly ILProjectee manager = LProjectee_Toolkit.ProjectManager;
        readonly Texture2D tex = new Texture2D(8, 8) { name = "frame" };

        /// <summary>
        /// Dual types are found by enum name, so a type counts as dual only if its name ends in
        /// _DUAL, in any letter case.
        /// </summary>
        static bool IsDual(PROJECT_TYPE t) { return t.ToString().EndsWith("_DUAL", StringComparison.OrdinalIgnoreCase); }

        /// <summary>
        /// Mesh.uv returns a new array on each call, so UVs read earlier stay as they were and can
        /// be compared with later ones.
        /// </summary>
        static Vector2[] Uv(GameObject go) { return go.GetComponent<MeshFilter>().mesh.uv; }

        /// <summary>
        /// Expected vertex count per mesh kind, keyed by the second '_' part of the left object's
        /// name, e.g. "Projectee_360_Left" gives "360"; a kind missing here makes the lookup throw.
        /// </summary>
        static readonly Dictionary<string, int> vertexCounts = new Dictionary<string, int>
        {
            { "360", 5000 }, { "180", 2500 }, { "Cylinder360", 162 }, { "Cylinder180", 162 },
            { "NormalPlane", 4 }, { "Cube", 24 }, { "TalroVex", 20000 }
        };

        [Fact]
        public void EveryProjectionWithEveryLayout()
        {
            // Collects each device type the manager reports through the listener below; it is
            // cleared before each layout.
            List<DEVICE_TYPE> devices = new List<DEVICE_TYPE>();
            LProjecteeManager.m_SeportDeviceCg.AddListener(devices.Add);
            int leftView = LayerMask.NameToLayer("LeftView"), rightView = LayerMask.NameToLayer("RightView");
            // NameToLayer gives -1 for an unknown name, so both eye layers must be defined, above
            // the default layer 0, and different.
            Assert.True(leftView > 0 && rightView > leftView);
            // Objects shown for the previous projection type, which must be hidden once the next
            // type is set unless it reuses them.
            GameObject[] previous = new GameObject[0];

            foreach (PROJECT_TYPE type in Enum.GetValues(typeof(PROJECT_TYPE)))
            {
                // Setting NORMAL first captures the unscaled UVs that the per-layout checks below
                // are derived from.
                manager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, type, tex);
                GameObject left = CLProjecteeBase.m_left, right = IsDual(type) ? CLProjecteeBase.m_right : null;
                Vector2[] leftUv = Uv(left), rightUv = right == null ? null : Uv(right);

                // the mesh's shape
                Mesh mesh = left.GetComponent<MeshFilter>().mesh;
                string kind = left.name.Split('_')[1];
                Assert.Equal(vertexCounts[kind], mesh.vertexCount);
                // The triangle list must hold whole triangles whose indices all fall inside the
                // vertex range.
                Assert.True(mesh.triangles.Length % 3 == 0 && mesh.triangles.All(i => i >= 0 && i < mesh.vertexCount));

                foreach (IMG_LAYOUT_FORMAT layout in Enum.GetValues(typeof(IMG_LAYOUT_FORMAT)))
                {
                    devices.Clear();
                    manager.SetProjectee(layout, type, tex);
                    // The checks run after the second identical call, so a repeat must keep the
                    // same left object and must not scale the UVs a second time.
                    manager.SetProjectee(layout, type, tex);
                    Assert.Same(left, CLProjecteeBase.m_left);
                    Assert.True(left.activeSelf);
                    Assert.Same(tex, left.GetComponent<MeshRenderer>().material.mainTexture);
                    Assert.NotEmpty(devices);
                    // Every event raised must carry VR_STAND_SCREEN for a dual type and
                    // NORMAL_SIMGLE_SCREEN for a single one.
                    Assert.All(devices, d => Assert.Equal(IsDual(type) ? DEVICE_TYPE.VR_STAND_SCREEN : DEVICE_TYPE.NORMAL_SIMGLE_SCREEN, d));
                    if (IsDual(type))
                    {
                        Assert.True(right.activeSelf);
                        Assert.Equal(leftView, left.layer);
                        Assert.Equal(rightView, right.layer);
                        Assert.Same(tex, right.GetComponent<MeshRenderer>().material.mainTexture);
                    }
                    else
                    {
                        // A single-eye type may leave the right slot null or just inactive.
                        Assert.True(CLProjecteeBase.m_right == null || !CLProjecteeBase.m_right.activeSelf);
                        Assert.Equal(0, left.layer);
                    }

                    Vector2[] l = Uv(left);
                    for (int i = 0; i < l.Length; i++)
                    {
                        Vector2 u = leftUv[i];
                        // The left eye takes the upper half in DUAL_TB and the left half in
                        // DUAL_LR: a NORMAL UV of (0.4, 0.6) becomes (0.4, 0.8) or (0.2, 0.6);
                        // other layouts keep it unchanged.
                        Vector2 want = layout == IMG_LAYOUT_FORMAT.DUAL_TB ? new Vector2(u.x, 0.5f + u.y * 0.5f)
                            : layout == IMG_LAYOUT_FORMAT.DUAL_LR ? new Vector2(u.x * 0.5f, u.y) : u;
                        Assert.True((want - l[i]).magnitude < 1e-5f, type + " " + layout);
                    }
                    if (right != null)
                    {
                        Vector2[] r = Uv(right);
                        for (int i = 0; i < r.Length; i++)
                        {
                            Vector2 u = rightUv[i];
                            // The right eye takes the lower half or the right half instead: (0.4,
                            // 0.6) becomes (0.4, 0.3) in DUAL_TB or (0.7, 0.6) in DUAL_LR.
                            Vector2 want = layout == IMG_LAYOUT_FORMAT.DUAL_TB ? new Vector2(u.x, u.y * 0.5f)
                                : layout == IMG_LAYOUT_FORMAT.DUAL_LR ? new Vector2(0.5f + u.x * 0.5f, u.y) : u;
                            Assert.True((want - r[i]).magnitude < 1e-5f, type + " " + layout);
                        }
                    }
                }
                // Objects from the previous type that this type does not reuse must have been
                // hidden.
                foreach (GameObject go in previous)
                {
                    if (go != left && go != right) Assert.False(go.activeSelf, go.name + " after " + type);
                }
                previous = right == null ? new[] { left } : new[] { left, right };
            }
        }

        [Fact]
        public void TheSphereGoesAllTheWayRoundWhereTheHalfSphereCoversHalf()
        {
            Vector3[] full = LMeshDataManager.Instance().P360SphereMeshLeft.GetMesh().vertices;
            Vector3[] half = LMeshDataManager.Instance().P180SphereMeshLeft.GetMesh().vertices;
            // The full sphere must reach both ends of z, while the half sphere stays at z >= 0
            // within a small tolerance.
            Assert.Contains(full, v => v.z < -0.9f);
            Assert.Contains(full, v => v.z > 0.9f);
            Assert.All(half, v => Assert.True(v.z > -1e-3f));
        }

        [Fact]
        public void TransformTextureAndCubeUvTypes()
        {
            // PLANE_DUAL fills both slots, so each transform call must reach both objects.
            manager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.PLANE_DUAL, tex);
            manager.SetPosition(new Vector3(1, 2, 3));
            manager.SetRotation(new Vector3(0, 90, 0));
            manager.SetScale(new Vector3(2, 2, 2));
            foreach (GameObject go in new[] { CLProjecteeBase.m_left, CLProjecteeBase.m_right })
            {
                Assert.Equal(new Vector3(1, 2, 3), go.transform.position);
                // Compared to three decimals, since eulerAngles is read back from a rotation and
                // can carry rounding.
                Assert.Equal(90f, go.transform.eulerAngles.y, 3);
                Assert.Equal(new Vector3(2, 2, 2), go.transform.localScale);
            }
            Texture2D next = new Texture2D(4, 4) { name = "next" };
            manager.UpdateTex(next);
            Assert.Same(next, CLProjecteeBase.m_left.GetComponent<MeshRenderer>().material.mainTexture);
            Assert.Equal("next", manager.GetTextureName());

            // Active's second argument picks the UV arrangement: 1 puts vertex 0 at (0, 2/3) and
            // vertex 3 at (1, 5/6), while 0 puts them at (1/3, 0.5) and (2/3, 1).
            CLProjectee_Cube cube = new CLProjectee_Cube();
            cube.Active(tex, 1);
            Vector2[] uv = Uv(CLProjecteeBase.m_left);
            Assert.Equal(new Vector2(0, 2f / 3), uv[0]);
            Assert.Equal(1f, uv[3].x);
            Assert.Equal(5f / 6, uv[3].y, 5);
            cube.Active(tex, 0);
            uv = Uv(CLProjecteeBase.m_left);
            Assert.Equal(new Vector2(1f / 3, 0.5f), uv[0]);
            Assert.Equal(new Vector2(2f / 3, 1f), uv[3]);
        }

        [Theory]
        [InlineData(MEDIA_LAYOUT_TYPE.NORMAL, "Projectee_360_Left", 1f, 1f)]
        [InlineData(MEDIA_LAYOUT_TYPE.TOP_BOTTOM, "Projectee_360_Left", 1f, 0.5f)]
        [InlineData(MEDIA_LAYOUT_TYPE.LEFT_RIGHT, "Projectee_360_Left", 0.5f, 1f)]
        [InlineData(MEDIA_LAYOUT_TYPE.TALROVEX, "Projectee_TalroVex_Left", 0.5f, 1f)]
        public void BaseCtrlChoosesLayoutAndProjection(MEDIA_LAYOUT_TYPE layout, string mesh, float uSpan, float vSpan)
        {
            GameObject go = new GameObject("ctrl");
            // BaseCtrl picks both layout and projection from mediaLayoutType; the mesh name and UV
            // spans show the choice, e.g. TOP_BOTTOM gives the 360 mesh with v from 0.5 to 1.
            go.AddComponent<BaseCtrl>().PlayMedia(new MediaInfo { mediaLayoutType = layout });
            GameObject left = CLProjecteeBase.m_left;
            Assert.Equal(mesh, left.name);
            // Every case here must end on a single-eye setup.
            Assert.True(CLProjecteeBase.m_right == null || !CLProjecteeBase.m_right.activeSelf);
            Vector2[] uv = Uv(left);
            Assert.Equal(uSpan, uv.Max(u => u.x) - uv.Min(u => u.x), 3);
            Assert.Equal(vSpan, uv.Max(u => u.y) - uv.Min(u => u.y), 3);
            // A half-height span must sit in the upper half, starting at v = 0.5; a full span
            // starts at 0.
            Assert.Equal(vSpan == 0.5f ? 0.5f : 0f, uv.Min(u => u.y), 3);
            UnityEngine.Object.Destroy(go);
        }

        /// <summary>
        /// Stacks six single-color faces vertically, each width by faceHeight; pixel p belongs to
        /// face p / width / faceHeight, so with 13 by 10, pixels 0 to 129 are face 0 and 130 to 259
        /// are face 1.
        /// </summary>
        static Texture2D Strip(int width, int faceHeight, Color[] faces)
        {
            Texture2D strip = new Texture2D(width, faceHeight * 6);
            strip.SetPixels(Enumerable.Range(0, width * faceHeight * 6).Select(p => faces[p / width / faceHeight]).ToArray());
            return strip;
        }

        static readonly Color[] faceColors =
        {
            new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1)
        };

        [Fact]
        public void BoxSplitCutsTheStripIntoItsSixFaces()
        {
            // A 13 pixel wide strip must give 8 by 10 faces, each clamp-wrapped and a single
            // color.
            Texture2D[] faces = LProjectee_Toolkit.Box_Split(Strip(13, 10, faceColors));
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(8, faces[i].width);
                Assert.Equal(10, faces[i].height);
                Assert.Equal(TextureWrapMode.Clamp, faces[i].wrapMode);
                Assert.All(faces[i].GetPixels(), c => Assert.Equal(faceColors[i], c));
            }
        }

        [Fact]
        public void BoxSplit2CutsFaceOneFiveRowsHigher()
        {
            // Box_Split2 keeps the 8 by 10 size but shifts face 1 up: its first five rows, which
            // GetPixels lists from the bottom, still come from face 1 and the last five from face
            // 2.
            Texture2D[] faces = LProjectee_Toolkit.Box_Split2(Strip(13, 10, faceColors));
            for (int i = 0; i < 6; i++)
            {
                Color[] px = faces[i].GetPixels();
                Assert.Equal(8 * 10, px.Length);
                if (i != 1) Assert.All(px, c => Assert.Equal(faceColors[i], c));
            }
            Color[] one = faces[1].GetPixels();
            Assert.All(one.Take(8 * 5), c => Assert.Equal(faceColors[1], c));
            Assert.All(one.Skip(8 * 5), c => Assert.Equal(faceColors[2], c));
        }

        [Fact]
        public void HalfPanorameBollIsASkinnedSphereWithThreeBones()
        {
            HalfPanorameBoll ball = HalfPanorameBoll.Instance();
            // Instance must return the same object on repeat calls.
            Assert.Same(ball, HalfPanorameBoll.Instance());
            SkinnedMeshRenderer r = ball.m_Obj.GetComponent<SkinnedMeshRenderer>();
            // Bones must come in the order Lower, Upper, Middle, each a direct child of the ball
            // object.
            Assert.Equal(new[] { "Lower", "Upper", "Middle" }, r.bones.Select(b => b.name));
            Assert.All(r.bones, b => Assert.Same(ball.m_Obj.transform, b.parent));
            Mesh mesh = r.sharedMesh;
            Assert.Equal(10000, mesh.vertexCount);
            Matrix4x4[] poses = mesh.bindposes;
            // The y translation of each bind pose, element [1,3], follows the same order: -1, 1
            // and 0.
            Assert.Equal(new[] { -1f, 1f, 0f }, poses.Select(p => p[1, 3]));
            BoneWeight[] w = mesh.boneWeights;
            // Vertex 0 is bound to bone 0 (Lower), vertex 5000 to bone 2 (Middle) and the last
            // vertex to bone 1 (Upper).
            Assert.Equal(new[] { 0, 2, 1 }, new[] { w[0], w[5000], w[9999] }.Select(b => b.boneIndex0));
            Assert.Equal(new Vector3(5, 5, 5), ball.m_Obj.transform.localScale);
            Assert.Equal("skybox", r.sharedMaterial.mainTexture.name);
        }

        public void Dispose() { }
    }
}
