// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
// The lifecycle is Unity's: Awake when first active, OnEnable/OnDisable with SetActive and enabled, Start before the
// first Update, OnDestroy on Destroy; message methods (private too) are found by name. A destroyed Object == null.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        public string name { get; set; }

        /// <summary>
        /// Destroying takes effect at once here, with OnDisable and OnDestroy sent during the call,
        /// whereas Unity delays the destruction until after the current Update loop, so the object
        /// still compares unequal to null for the rest of that frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null) go.DestroyTree();
            else
            {
                // Objects that are neither a GameObject nor a Component, such as a Material or
                // Texture, are left untouched and never compare equal to null, whereas Unity
                // destroys them; a Transform is skipped silently, where Unity logs an error
                // instead.
                Component c = obj as Component;
                if (c != null && !(c is Transform)) c.gameObject.RemoveComponent(c);
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Equals compares references only, so a destroyed object's Equals(null) is false here,
        /// while Unity's Equals uses the same null rule as ==.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        int m_Layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            m_Components.Add(t);
            EngineHost.s_Objects.Add(this);
            foreach (Type c in components)
            {
                if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
            }
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public string tag { get; set; }
        public int layer
        {
            get { return m_Layer; }
            set
            {
                if (value < 0 || value > 31)
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                else
                    m_Layer = value;
            }
        }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf) return;
            List<GameObject> tree = new List<GameObject>();
            transform.CollectTree(tree);
            List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
            m_ActiveSelf = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] != tree[i].activeInHierarchy) tree[i].OnActivationChanged(!before[i]);
            }
        }

        void OnActivationChanged(bool nowActive)
        {
            foreach (Component c in m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                if (nowActive)
                {
                    b.Wake();
                    if (b.enabled) EngineHost.Send(b, "OnEnable");
                }
                else if (b.enabled)
                {
                    EngineHost.Send(b, "OnDisable");
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            m_Components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null && activeInHierarchy)
            {
                b.Wake();
                if (b.enabled) EngineHost.Send(b, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        internal void RemoveComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null) b.Kill(activeInHierarchy);
            c.m_Destroyed = true;
            m_Components.Remove(c);
        }

        internal void DestroyTree()
        {
            if (m_Destroyed) return;
            foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.DestroyTree();
            bool active = activeInHierarchy;
            for (int i = m_Components.Count - 1; i > 0; i--) RemoveComponent(m_Components[i]);
            transform.SetParent(null, false);
            m_Destroyed = true;
            transform.m_Destroyed = true;
            EngineHost.s_Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        GameObject m_GameObject;
        public GameObject gameObject
        {
            get { return m_GameObject; }
            // The component's name is copied from the GameObject when the component is attached,
            // so renaming the GameObject later is not seen through the component, whereas in Unity
            // a component's name always reads its GameObject's name.
            internal set { m_GameObject = value; name = value.name; }
        }
        public Transform transform { get { return m_GameObject.transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken, m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled) return;
                m_Enabled = value;
                if (gameObject.activeInHierarchy) EngineHost.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return !m_Destroyed && m_Enabled && gameObject.activeInHierarchy; } }

        internal void Wake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            EngineHost.Send(this, "Awake");
        }

        internal void Kill(bool wasActive)
        {
            if (wasActive && m_Enabled) EngineHost.Send(this, "OnDisable");
            if (m_Awoken) EngineHost.Send(this, "OnDestroy");
            EngineHost.StopAll(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done, m_EndOfFrame;
        internal int m_Frame;
        internal float m_Time;
        internal Coroutine m_WaitFor;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        Transform m_Parent;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        internal void CollectTree(List<GameObject> list)
        {
            list.Add(gameObject);
            foreach (Transform c in m_Children) c.CollectTree(list);
        }

        /// <summary>Finds a child by name or by a path "a/b", inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                cur = cur.m_Children.Find(c => c.gameObject.name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        public Transform FindChild(string path) { return Find(path); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMin, anchorMax = new Vector2(1, 1);
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect
        {
            // The size is sizeDelta alone, with anchors and parent ignored; in Unity this holds
            // only when anchorMin equals anchorMax, and stretched anchors add the parent's
            // anchored span to sizeDelta.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
