// Stand-in for the Unity engine (UnityEngine.Animator and its state types): plain, runs the game's code headless.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0 }

    public enum AvatarTarget { Root = 0 }

    public struct MatchTargetWeightMask
    {
        public Vector3 positionXYZWeight;
        public float rotationWeight;

        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int pathHash;

        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// This is fixed at 1 here, so normalizedTime advances by one per second; Unity gives the
        /// state's length in seconds.
        /// </summary>
        public float length { get { return 1f; } }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h != 0 && (h == shortNameHash || h == pathHash);
        }
    }

    public class AnimationClip : Object
    {
        public float length { get { return 1f; } }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        class Layer
        {
            public string state, next;
            public float time, nextTime, fade;
        }

        public AnimatorCullingMode cullingMode;
        readonly Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public Vector3 deltaPosition { get { return Vector3.zero; } }

        public static int StringToHash(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        Layer Get(int layer)
        {
            // Layer -1 and any other negative index fall to layer 0 here; Unity's -1 plays the
            // first state of that name on any layer.
            if (layer < 0) layer = 0;
            Layer l;
            if (!layers.TryGetValue(layer, out l)) layers[layer] = l = new Layer();
            return l;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Layer l = Get(layer);
            if (float.IsNegativeInfinity(normalizedTime) && l.state == stateName && l.next == null) return;
            l.state = stateName;
            l.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            l.next = null;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Layer l = Get(layer);
            if (l.state == null || normalizedTransitionDuration <= 0f)
            {
                Play(stateName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset);
                return;
            }
            if (l.next == stateName || l.next == null && l.state == stateName && float.IsNegativeInfinity(normalizedTimeOffset)) return;
            l.next = stateName;
            l.nextTime = float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset;
            l.fade = normalizedTransitionDuration;
        }

        /// <summary>
        /// Values are only stored; no controller reads them, so unlike in Unity they trigger no
        /// transitions.
        /// </summary>
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = Get(layerIndex);
            return Info(l.state, l.time);
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            Layer l = Get(layerIndex);
            return Info(l.next, l.nextTime);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string state = Get(layerIndex).state;
            if (state == null) return new AnimatorClipInfo[0];
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } };
        }

        /// <summary>
        /// The body is empty here, so nothing moves; Unity adjusts the character so the body part
        /// reaches the target.
        /// </summary>
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) { }

        static AnimatorStateInfo Info(string state, float time)
        {
            return new AnimatorStateInfo { shortNameHash = StringToHash(state), pathHash = state == null ? 0 : StringToHash("Base Layer." + state), normalizedTime = time };
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Layer l in layers.Values)
            {
                if (l.state != null) l.time += dt;
                if (l.next == null) continue;
                l.nextTime += dt;
                l.fade -= dt;
                if (l.fade > 0f) continue;
                l.state = l.next;
                l.time = l.nextTime;
                l.next = null;
            }
        }
    }
}
