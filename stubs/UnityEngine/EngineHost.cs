// Stand-in only (no such class in Unity): the calls the host program makes in place of Unity's player loop.
// Frame(dt) runs one frame: Start, Update, Invoke, coroutines, end of frame. The host also sends pointer events,
// sets the device input, and learns here that Application.Quit was called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Coroutine, string>> s_Invokes = new List<KeyValuePair<Coroutine, string>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        /// <summary>Set by Application.Quit: the host stops.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Whether the pointer is over a UI element (EventSystem.IsPointerOverGameObject).</summary>
        public static bool PointerOverUI { get; set; }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            List<Behaviour> all = new List<Behaviour>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Behaviour) all.Add((Behaviour)c);
                }
            }
            foreach (Behaviour b in all)
            {
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
            // This stub never sends LateUpdate or FixedUpdate, unlike Unity's player loop, which
            // calls LateUpdate after every Update pass and FixedUpdate on its fixed timestep.
            foreach (Behaviour b in all)
            {
                if (b.m_Started && b.isActiveAndEnabled) Send(b, "Update");
            }
            foreach (KeyValuePair<Coroutine, string> inv in s_Invokes.ToArray())
            {
                if (Time.time >= inv.Key.m_Time && s_Invokes.Remove(inv) && !inv.Key.m_Owner.m_Destroyed)
                    Send(inv.Key.m_Owner, inv.Value);
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_EndOfFrame && co.m_Frame < Time.frameCount && Time.time >= co.m_Time
                    && (co.m_WaitFor == null || co.m_WaitFor.m_Done))
                    Step(co);
            }
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_EndOfFrame) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Destroys every object of the scene, as unloading it does.</summary>
        public static void DestroyAll()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.parent == null) Object.Destroy(go);
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
        }

        /// <summary>Sends a pointer event to the handlers of type T on the object, as the EventSystem does.</summary>
        public static void Send<T>(GameObject target, Action<T, PointerEventData> call) where T : IEventSystemHandler
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            foreach (Component c in target.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (c is T && (b == null || b.isActiveAndEnabled)) call((T)(object)c, data);
            }
        }

        /// <summary>A click on the object.</summary>
        public static void Click(GameObject target)
        {
            Send<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d));
        }

        /// <summary>Calls a message method (private ones too) by name, logging what it throws as Unity does.</summary>
        internal static void Send(Object target, string method)
        {
            Type type = target.GetType();
            string key = type.FullName + ":" + method;
            MethodInfo mi;
            if (!s_Methods.TryGetValue(key, out mi))
            {
                for (Type t = type; t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                     null, Type.EmptyTypes, null);
                s_Methods[key] = mi;
            }
            if (mi == null) return;
            try
            {
                object r = mi.Invoke(target, null);
                if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (co.m_Done) return;
            if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; return; }
            co.m_EndOfFrame = false;
            co.m_WaitFor = null;
            try
            {
                if (!co.m_Routine.MoveNext()) { co.m_Done = true; return; }
            }
            catch (Exception e)
            {
                co.m_Done = true;
                Debug.LogError(e);
                return;
            }
            object cur = co.m_Routine.Current;
            co.m_Frame = Time.frameCount;
            co.m_Time = 0;
            // Only WaitForSeconds, WaitForEndOfFrame, Coroutine and IEnumerator are waited on
            // here; any other yielded value, such as an AsyncOperation, resumes on the next frame
            // in this stub, while Unity waits for that operation to finish.
            if (cur is WaitForSeconds) co.m_Time = Time.time + ((WaitForSeconds)cur).m_Seconds;
            else if (cur is WaitForEndOfFrame) co.m_EndOfFrame = true;
            else if (cur is Coroutine) co.m_WaitFor = (Coroutine)cur;
            else if (cur is IEnumerator) co.m_WaitFor = StartCoroutine(co.m_Owner, (IEnumerator)cur);
        }

        internal static void StopAll(Behaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner) co.m_Done = true;
            }
            s_Invokes.RemoveAll(i => i.Key.m_Owner == (object)owner);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            s_Invokes.Add(new KeyValuePair<Coroutine, string>(new Coroutine { m_Owner = owner, m_Time = Time.time + delay }, method));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.Key.m_Owner == (object)owner && i.Value == method);
        }
    }
}
