// Stand-in for Unity's legacy Animation: named clip states that play over stepped (scaled) time for their length, then stop unless looping; nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>A clip without data: 1 second long unless set.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public AnimationClip() { }
    }

    [Serializable]
    public class AnimationState
    {
        internal string m_name;
        public AnimationClip clip { get; internal set; }
        public string name { get { return m_name; } set { m_name = value; } }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1;
        public float weight { get; set; } = 1;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 1; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
    }

    public class Animation : Behaviour, IEnumerable, IFrameTicker
    {
        List<AnimationState> m_states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }

        AnimationState State(string name, bool create)
        {
            AnimationState s = m_states.Find(x => x.name == name);
            if (s == null && create)
            {
                // no clip data exists here: an unknown name gets a 1-second clip so "is it still playing" logic ends
                AnimationClip c = new AnimationClip();
                c.m_name = name;
                s = Add(c, name);
            }
            return s;
        }
        AnimationState Add(AnimationClip c, string name)
        {
            AnimationState s = new AnimationState { clip = c, name = name, wrapMode = c.wrapMode };
            m_states.Add(s);
            return s;
        }

        /// <summary>
        /// An unknown name makes and returns a new 1-second state here, where Unity's indexer
        /// returns null.
        /// </summary>
        public AnimationState this[string name] { get { return State(name, true); } }
        public bool isPlaying { get { return m_states.Exists(s => s.enabled); } }
        public bool IsPlaying(string name) { AnimationState s = State(name, false); return s != null && s.enabled; }
        public AnimationClip GetClip(string name) { AnimationState s = State(name, false); return s == null ? null : s.clip; }
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            m_states.RemoveAll(s => s.name == newName);
            Add(clip, newName);
        }
        /// <summary>
        /// firstFrame, lastFrame and addLoopFrame are ignored, so the whole clip is added under the
        /// new name; Unity adds only that frame range.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame = false) { AddClip(clip, newName); }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            if (clip == null) return false;
            if (State(clip.name, false) == null) Add(clip, clip.name);
            return Play(clip.name, mode);
        }
        /// <summary>Stops the others; a clip already playing goes on without rewinding (as Unity).</summary>
        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            if (m_go == null || !m_go.activeInHierarchy) return false;
            AnimationState s = State(animation, true);
            foreach (AnimationState o in m_states)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0; }
            if (!s.enabled) { s.enabled = true; s.time = 0; }
            return true;
        }
        /// <summary>
        /// The weight is set at once and fadeLength is ignored; Unity fades the weight toward
        /// targetWeight over fadeLength seconds.
        /// </summary>
        public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f) { AnimationState s = State(animation, true); s.weight = targetWeight; s.enabled = true; }
        public void Stop() { foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { AnimationState s = State(name, false); if (s != null) { s.enabled = false; s.time = 0; } }
        /// <summary>
        /// Does nothing; Unity samples the current states onto the object.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

        internal override void EngineEnable() { if (playAutomatically && clip != null) Play(); }

        void IFrameTicker.Tick(float dt)
        {
            foreach (AnimationState s in m_states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
                if (w == WrapMode.ClampForever) { if (s.time > s.length) s.time = s.length; continue; }
                if (s.speed >= 0 ? s.time >= s.length : s.time <= 0) { s.enabled = false; s.time = 0; }
            }
        }
    }
}
