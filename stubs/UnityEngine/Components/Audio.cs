// Stand-in of the engine's audio classes, written from the callers and the engine's documented behaviour.
// Nothing is heard; each Play is written to the log.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // A silent placeholder of that length, for the host.
        public static AudioClip Create(string name, float seconds)
        {
            return new AudioClip { name = name, length = seconds };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float level = 1;
        public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
        public bool loop;
        public bool playOnAwake = true;
        bool playing, awoke;
        float start;

        // Plays until the clip's length has passed in engine time, or for as long as it loops.
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time - start < clip.length); }
        }

        public void Play()
        {
            playing = clip != null;
            start = Time.time;
            if (playing) Host.Print("[sound] Play " + clip.name + " on " + gameObject.name);
        }

        public void Stop()
        {
            playing = false;
        }

        internal override void OnEngineEnable()
        {
            if (playOnAwake && !awoke) Play();
            awoke = true;
        }

        internal override void OnEngineDisable()
        {
            playing = false;
        }
    }
}
