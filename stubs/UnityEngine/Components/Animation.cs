// Stand-in of the engine's animation classes, written from the callers and the engine's documented behaviour.
// Nothing moves; clips only take their time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; private set; }

        // A placeholder clip of that length, for the host.
        public static AnimationClip Create(string name, float seconds)
        {
            return new AnimationClip { name = name, length = seconds };
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        float t, at, s = 1;
        bool on;

        public float length { get { return clip.length; } }

        public float speed
        {
            get { return s; }
            set { Sync(); s = value; }
        }

        public float time
        {
            get { Sync(); return t; }
            set { Sync(); t = value; }
        }

        public bool enabled
        {
            get { Sync(); return on; }
            set { Sync(); on = value; }
        }

        // Advances the clip's time to now in engine time; a clip that runs off either end stops and rewinds.
        void Sync()
        {
            if (on)
            {
                t += (Time.time - at) * s;
                // Every state ends as with WrapMode.Once, since this stub has no wrap mode; in
                // Unity a looping or ping-pong state keeps running.
                if (s >= 0 ? t >= length : t <= 0)
                {
                    on = false;
                    t = 0;
                }
            }
            at = Time.time;
        }

        internal void Play()
        {
            Sync();
            if (!on && s < 0 && t <= 0) t = length;
            on = true;
        }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return states.Exists(s => s.enabled); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName });
        }

        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in states)
            {
                // Every other state stops, whatever its layer; Unity's default Play stops only the
                // states in the same layer as the named one.
                if (s != state) s.enabled = false;
            }
            state.Play();
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState s in states) s.time = 0;
        }

        internal override void OnEngineEnable()
        {
            if (playAutomatically) Play();
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
    }
}
