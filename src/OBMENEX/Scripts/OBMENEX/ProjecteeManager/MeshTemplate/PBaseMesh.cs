/*
 * Base for generated projection meshes. A subclass fills m_Mesh in CreateMesh, and CreateObj wraps
 * it in a new GameObject with a mesh filter, an unlit material and a sphere collider at a default
 * transform.
 */
using UnityEngine;

namespace OBMENEX
{
    public class PBaseMesh
    {
        protected const float PI = 3.1415925f;
        protected const float HalfPI = 1.5707963f;
        protected Mesh m_Mesh;
        protected GameObject m_MeshObj;
        public PBaseMesh()
        {
        }
        
        
        public Mesh GetMesh()
        {
            return m_Mesh;
        }
        
        /// <summary>
        /// Builds the object on the first read. On every read it reassigns m_Mesh to the filter, so
        /// a mesh swapped in later shows up on the object.
        /// </summary>
        public GameObject OrgMeshObj
        {
            get {
                if(m_MeshObj==null)
                {
                    Create(m_name);
                }
                if(m_Mesh!=null)
                {
                    m_MeshObj.GetComponent<MeshFilter>().mesh = m_Mesh;
                }
                return m_MeshObj;
            }
        }

        string m_name;

        public virtual void ResetObjTrans()
        {
            m_MeshObj.transform.position = new Vector3(0, 0, 0);
            m_MeshObj.transform.localScale = new Vector3(5, 5, 5);
            m_MeshObj.transform.eulerAngles = new Vector3(0, 0, 0);
            
        }
        public virtual void ResetMeshUV(int type)
        {
        }

        /// <summary>
        /// CreateMesh must run before CreateObj, which hands m_Mesh to the new MeshFilter. The
        /// subclass copy constructors skip this method and set m_Mesh themselves.
        /// </summary>
        protected void Create(string name)
        {
			CreateMesh ();
			CreateObj(name);            
        }

        protected virtual void CreateObj(string name)
        {
            m_name = name;
            m_MeshObj = new GameObject(name);
            ResetObjTrans();
            m_MeshObj.AddComponent<MeshFilter>().mesh = m_Mesh;
            m_MeshObj.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Unlit_SphereInside"));
            SphereCollider c = m_MeshObj.AddComponent<SphereCollider>();
            // The radius is in local units, so it grows with the object's localScale.
            c.radius = 0.95f;

        }

        protected virtual void CreateMesh()
        {
        }
        protected Mesh CloneMesh(Mesh org)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = org.vertices;
            mesh.triangles = org.triangles;
            mesh.uv = org.uv;
            return mesh;
        }

    }
}
