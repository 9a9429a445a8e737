// Stand-in for DOTween (DG.Tweening): RectTransform.DOAnchorPos, Tweener with IsPlaying and Kill.
// Tweens move each frame of the engine's loop (OutQuad easing, DOTween's default) through a hidden component.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal bool m_Playing = true;

        public bool IsPlaying() { return m_Playing; }

        public void Kill(bool complete = false)
        {
            if (complete && m_Playing) Apply(1f);
            m_Playing = false;
        }

        internal virtual void Apply(float t) { }
    }

    public class Tweener : Tween
    {
        internal float m_Duration, m_Elapsed;
    }

    sealed class AnchorPosTweener : Tweener
    {
        internal RectTransform m_Target;
        internal Vector2 m_From, m_To;

        internal override void Apply(float t)
        {
            float e = t * (2f - t);
            m_Target.anchoredPosition = m_From + (m_To - m_From) * e;
        }
    }

    public static class ShortcutExtensions46
    {
        /// <summary>
        /// This stub ignores snapping, unlike DOTween, which rounds the tweened values to whole
        /// numbers when snapping is true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            AnchorPosTweener t = new AnchorPosTweener { m_Target = target, m_From = target.anchoredPosition, m_To = endValue, m_Duration = duration };
            DOTweenComponent.Add(t);
            return t;
        }
    }

    sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;
        readonly List<Tweener> m_Tweens = new List<Tweener>();

        internal static void Add(Tweener t)
        {
            if (s_Instance == null) s_Instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            s_Instance.m_Tweens.Add(t);
        }

        void Update()
        {
            foreach (Tweener t in m_Tweens.ToArray())
            {
                if (t.m_Playing)
                {
                    t.m_Elapsed += Time.deltaTime;
                    t.Apply(t.m_Duration <= 0 ? 1f : Mathf.Min(1f, t.m_Elapsed / t.m_Duration));
                    if (t.m_Elapsed >= t.m_Duration) t.m_Playing = false;
                }
                if (!t.m_Playing) m_Tweens.Remove(t);
            }
        }
    }
}
