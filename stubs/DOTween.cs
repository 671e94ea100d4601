// Stand-in for DOTween (DG.Tweening): a tween moves the transform over its duration, then calls OnComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour { ErrorsOnly }

    public delegate void TweenCallback();

    public static class DOTween
    {
        /// <summary>
        /// This stub ignores all three arguments and does nothing, whereas DOTween's Init applies
        /// them as its recycling, safe-mode and logging settings.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }
    }

    public class Tweener
    {
        readonly Transform target;
        readonly float duration;
        Vector3 start, end;
        float elapsed;
        bool relative, started;
        TweenCallback onComplete;

        internal Tweener(Transform target, Vector3 end, float duration)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
        }

        public Tweener SetRelative() { relative = true; return this; }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        // Advances the tween (default ease OutQuad); true once it has finished or its target is gone.
        internal bool Step(float deltaTime)
        {
            if (target == null) return true;
            if (!started)
            {
                started = true;
                start = target.localPosition;
                if (relative) end += start;
            }
            elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            target.localPosition = Vector3.Lerp(start, end, 1f - (1f - t) * (1f - t));
            if (t < 1f) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener(target, endValue, duration);
            DOTweenComponent.Add(tween);
            return tween;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
                if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
