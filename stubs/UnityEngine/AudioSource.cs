// Stand-in for UnityEngine.AudioSource and its enums (Unity engine): keeps the clip and the
// settings; Play and Stop set isPlaying. No sound is made, and a clip never ends on its own.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>Seconds played since Play, while playing.</summary>
        public float time { get { return isPlaying ? Mathf.Max(0f, Time.time - startedAt) : 0f; } }

        /// <summary>Plays the clip from the start; without a clip nothing plays.</summary>
        public void Play() { PlayDelayed(0f); }

        /// <summary>Plays the clip after delay seconds; isPlaying is true from the call on.</summary>
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            isPlaying = true;
            startedAt = Time.time + delay;
        }

        public void Stop() { isPlaying = false; }
    }

    public enum AudioRolloffMode
    {
        Linear = 1
    }

    public enum AudioVelocityUpdateMode
    {
        Fixed = 1
    }
}
