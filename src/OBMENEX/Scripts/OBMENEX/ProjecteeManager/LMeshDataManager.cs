/*
 * Hands out shared left and right panoramic mesh templates for seven shapes: full and half
 * spheres, full and half cylinders, a plane, a cube and the TalroVex shape. Each template is built
 * lazily the first time its property is read. For each pair, whichever side is asked for first is
 * generated from scratch under its object name. The other side is then built from that existing
 * twin through its copy constructor; for the shown cube and cylinder types, that constructor
 * clones the mesh data and creates a fresh object without generating geometry again. Two helpers
 * return UV-remapped copies of a mesh for top-bottom stereo images and leave the input mesh
 * untouched.
 */
using UnityEngine;

namespace OBMENEX
{
    public class LMeshDataManager
    {
        /// <summary>
        /// Backing field for Instance(). It stays null until the first call.
        /// </summary>
        static LMeshDataManager m_Instance;
        /// <summary>
        /// Template caches, one left/right pair per shape. Each field stays null until its property
        /// getter first runs, and once set it is not replaced or released here.
        /// </summary>
        PanorameSphereMesh p360SphereMesh_Left;
        PanorameSphereMesh p360SphereMesh_Right;
        PanorameHalfSphereMesh p180SphereMesh_Left;
        PanorameHalfSphereMesh p180SphereMesh_Right;
        PanorameCylinderMesh p360CylinderMesh_Left;
        PanorameCylinderMesh p360CylinderMesh_Right;
        PanorameHalfCylinderMesh p180CylinderMesh_Left;
        PanorameHalfCylinderMesh p180CylinderMesh_Right;
        PanoramePlaneMesh pNormalPlaneMesh_Left;
        PanoramePlaneMesh pNormalPlaneMesh_Right;
        PanorameCubeMesh pCubeMesh_Left;
        PanorameCubeMesh pCubeMesh_Right;
        PanorameTalroVexMesh pTalroVexMesh_Left;
        PanorameTalroVexMesh pTalroVexMesh_Right;

        /// <summary>
        /// The constructor is public, so an object made here with new gets its own empty caches,
        /// separate from the ones held by the Instance() object.
        /// </summary>
        public LMeshDataManager()
        {
        }

        /// <summary>
        /// Creates the shared object on the first call and returns that same object on every later
        /// call.
        /// </summary>
        public static LMeshDataManager Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new LMeshDataManager();
            }
            return m_Instance;
        }

        /// <summary>
        /// On the first read, builds the left sphere. If the right sphere already exists, the left
        /// one is passed to the copy constructor with the right sphere as its source; otherwise it
        /// is generated from the name alone. Later reads return the cached object.
        /// </summary>
        public PanorameSphereMesh P360SphereMeshLeft
        {
            get
            {
                if (p360SphereMesh_Left == null)
                {
                    if (p360SphereMesh_Right != null)
                    {
                        p360SphereMesh_Left = new PanorameSphereMesh(p360SphereMesh_Right, "Projectee_360_Left");
                    }
                    else
                    {
                        p360SphereMesh_Left = new PanorameSphereMesh("Projectee_360_Left");
                    }
                }
                return p360SphereMesh_Left;
            }
        }
        /// <summary>
        /// Mirrors the left getter. Reading left first derives the right from the left, and reading
        /// right first reverses the roles, so either order gives one generated template and one
        /// derived from it.
        /// </summary>
        public PanorameSphereMesh P360SphereMeshRight
        {
            get
            {
                if (p360SphereMesh_Right == null)
                {
                    if (p360SphereMesh_Left != null)
                    {
                        p360SphereMesh_Right = new PanorameSphereMesh(p360SphereMesh_Left, "Projectee_360_Right");
                    }
                    else
                    {
                        p360SphereMesh_Right = new PanorameSphereMesh("Projectee_360_Right");
                    }
                }
                return p360SphereMesh_Right;

            }
        }
        /// <summary>
        /// The half sphere uses the same lazy pairing under the 180 object names.
        /// </summary>
        public PanorameHalfSphereMesh P180SphereMeshLeft
        {
            get
            {
                if (p180SphereMesh_Left == null)
                {
                    if (p180SphereMesh_Right != null)
                    {
                        p180SphereMesh_Left = new PanorameHalfSphereMesh(p180SphereMesh_Right, "Projectee_180_Left");
                    }
                    else
                    {
                        p180SphereMesh_Left = new PanorameHalfSphereMesh("Projectee_180_Left");
                    }
                }
                return p180SphereMesh_Left;
            }
        }
        public PanorameHalfSphereMesh P180SphereMeshRight
        {
            get
            {
                if (p180SphereMesh_Right == null)
                {
                    if (p180SphereMesh_Left != null)
                    {
                        p180SphereMesh_Right = new PanorameHalfSphereMesh(p180SphereMesh_Left, "Projectee_180_Right");
                    }
                    else
                    {
                        p180SphereMesh_Right = new PanorameHalfSphereMesh("Projectee_180_Right");
                    }
                }
                return p180SphereMesh_Right;
            }
        }
        /// <summary>
        /// For the cylinder, the copy constructor clones the twin's mesh and calls only CreateObj.
        /// The second cylinder therefore gets the same 40-column geometry without CreateMesh
        /// running again.
        /// </summary>
        public PanorameCylinderMesh P360CylinderMeshLeft
        {
            get
            {
                if (p360CylinderMesh_Left == null)
                {
                    if (p360CylinderMesh_Right != null)
                    {
                        p360CylinderMesh_Left = new PanorameCylinderMesh(p360CylinderMesh_Right, "Projectee_Cylinder360_Left");
                    }
                    else
                    {
                        p360CylinderMesh_Left = new PanorameCylinderMesh("Projectee_Cylinder360_Left");
                    }
                }
                return p360CylinderMesh_Left;
            }
        }
        public PanorameCylinderMesh P360CylinderMeshRight
        {
            get
            {
                if (p360CylinderMesh_Right == null)
                {
                    if (p360CylinderMesh_Left != null)
                    {
                        p360CylinderMesh_Right = new PanorameCylinderMesh(p360CylinderMesh_Left, "Projectee_Cylinder360_Right");
                    }
                    else
                    {
                        p360CylinderMesh_Right = new PanorameCylinderMesh("Projectee_Cylinder360_Right");
                    }
                }
                return p360CylinderMesh_Right;
            }
        }
        /// <summary>
        /// The half cylinder follows the same left/right derivation rule under the Cylinder180
        /// names.
        /// </summary>
        public PanorameHalfCylinderMesh P180CylinderMeshLeft
        {
            get
            {
                if (p180CylinderMesh_Left == null)
                {
                    if (p180CylinderMesh_Right != null)
                    {
                        p180CylinderMesh_Left = new PanorameHalfCylinderMesh(p180CylinderMesh_Right, "Projectee_Cylinder180_Left");
                    }
                    else
                    {
                        p180CylinderMesh_Left = new PanorameHalfCylinderMesh("Projectee_Cylinder180_Left");
                    }
                }
                return p180CylinderMesh_Left;
            }
        }
        public PanorameHalfCylinderMesh P180CylinderMeshRight
        {
            get
            {
                if (p180CylinderMesh_Right == null)
                {
                    if (p180CylinderMesh_Left != null)
                    {
                        p180CylinderMesh_Right = new PanorameHalfCylinderMesh(p180CylinderMesh_Left, "Projectee_Cylinder180_Right");
                    }
                    else
                    {
                        p180CylinderMesh_Right = new PanorameHalfCylinderMesh("Projectee_Cylinder180_Right");
                    }
                }
                return p180CylinderMesh_Right;
            }
        }
        /// <summary>
        /// The plane pair follows the same rule; whichever side is read first is the generated one.
        /// </summary>
        public PanoramePlaneMesh PNormalPlaneMeshLeft
        {
            get
            {
                if (pNormalPlaneMesh_Left == null)
                {
                    if (pNormalPlaneMesh_Right != null)
                    {
                        pNormalPlaneMesh_Left = new PanoramePlaneMesh(pNormalPlaneMesh_Right, "Projectee_NormalPlane_Left");
                    }
                    else
                    {
                        pNormalPlaneMesh_Left = new PanoramePlaneMesh("Projectee_NormalPlane_Left");
                    }
                }
                return pNormalPlaneMesh_Left;
            }
        }
        public PanoramePlaneMesh PNormalPlaneMeshRight
        {
            get
            {
                if (pNormalPlaneMesh_Right == null)
                {
                    if (pNormalPlaneMesh_Left != null)
                    {
                        pNormalPlaneMesh_Right = new PanoramePlaneMesh(pNormalPlaneMesh_Left, "Projectee_NormalPlane_Right");
                    }
                    else
                    {
                        pNormalPlaneMesh_Right = new PanoramePlaneMesh("Projectee_NormalPlane_Right");
                    }
                }
                return pNormalPlaneMesh_Right;
            }
        }

        /// <summary>
        /// The cube pair follows the same rule. The derived cube receives only the vertices,
        /// triangles and UVs of its twin, because its copy constructor goes through CloneMesh.
        /// </summary>
        public PanorameCubeMesh PCubeMeshLeft
        {
            get
            {
                if (pCubeMesh_Left == null)
                {
                    if (pCubeMesh_Right != null)
                    {
                        pCubeMesh_Left = new PanorameCubeMesh(pCubeMesh_Right, "Projectee_Cube_Left");
                    }
                    else
                    {
                        pCubeMesh_Left = new PanorameCubeMesh("Projectee_Cube_Left");
                    }
                }
                return pCubeMesh_Left;
            }
        }
        public PanorameCubeMesh PCubeMeshRight
        {
            get
            {
                if (pCubeMesh_Right == null)
                {
                    if (pCubeMesh_Left != null)
                    {
                        pCubeMesh_Right = new PanorameCubeMesh(pCubeMesh_Left, "Projectee_Cube_Right");
                    }
                    else
                    {
                        pCubeMesh_Right = new PanorameCubeMesh("Projectee_Cube_Right");
                    }
                }
                return pCubeMesh_Right;
            }
        }

        /// <summary>
        /// The TalroVex pair uses the same rule. Its right-side property is named PTalroVexRight.
        /// </summary>
        public PanorameTalroVexMesh PTalroVexMeshLeft
        {
            get
            {
                if(pTalroVexMesh_Left==null)
                {
                    if(pTalroVexMesh_Right!=null)
                    {
                        pTalroVexMesh_Left = new PanorameTalroVexMesh(pTalroVexMesh_Right, "Projectee_TalroVex_Left");

                    }
                    else
                    {
                        pTalroVexMesh_Left = new PanorameTalroVexMesh("Projectee_TalroVex_Left");
                    }
                }
                return pTalroVexMesh_Left;
            }
        }

        public PanorameTalroVexMesh PTalroVexRight
        {
            get
            {
                if (pTalroVexMesh_Right == null)
                {
                    if (pTalroVexMesh_Left != null)
                    {
                        pTalroVexMesh_Right = new PanorameTalroVexMesh(pTalroVexMesh_Left, "Projectee_TalroVex_Right");
                    }
                    else
                    {
                        pTalroVexMesh_Right = new PanorameTalroVexMesh("Projectee_TalroVex_Right");
                    }
                }
                return pTalroVexMesh_Right;
            }
        }


        /// <summary>
        /// Returns a new mesh whose V range is squeezed into the lower half of the texture, the
        /// half ImgTBLayout_Mapper gives the right object. The mesh passed in keeps its UVs.
        /// Example: V 0.6 becomes 0.3 and V 1 becomes 0.5.
        /// </summary>
        public Mesh CgMeshUVDown(Mesh mesh)
        {
            Mesh m = CloneMesh(mesh);

            Vector2[] uvs = m.uv;
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2(uvs[i].x, uvs[i].y * 0.5f);
            }
            m.uv = uvs;
            return m;
        }
        /// <summary>
        /// Works like CgMeshUVDown but targets the upper half: V 0 becomes 0.5, 0.6 becomes 0.8 and
        /// 1 stays 1.
        /// </summary>
        public Mesh CgMeshUVUp(Mesh mesh)
        {
            Mesh m = CloneMesh(mesh);
            Vector2[] uvs = m.uv;
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = new Vector2(uvs[i].x, 0.5f + uvs[i].y * 0.5f);
            }
            m.uv = uvs;
            return m;
        }

        /// <summary>
        /// Copies only vertices, triangles and UVs into a new Mesh, so normals and colors are not
        /// carried over. Vertices are assigned before triangles because Unity checks triangle
        /// indices against the current vertex count.
        /// </summary>
        Mesh CloneMesh(Mesh org)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = org.vertices;
            mesh.triangles = org.triangles;
            mesh.uv = org.uv;
            return mesh;
        }


    }
}
