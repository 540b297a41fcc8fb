// Stand-in for UnityEngine.Animation and AnimationClip (Unity engine): plays its clip, also by its
// name; a clip plays for its length, and isPlaying says so. Nothing moves. The default clip that the
// Inspector gives (the clip assets are not part of the scripts) is given by its length.

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private AnimationClip playing;
        private float endsAt;
        private AnimationClip defaultClip;

        /// <summary>Not Unity API: the length in seconds of the default clip set in the Inspector
        /// (0: none).</summary>
        [SerializeField] private float clipLength;

        /// <summary>The default clip, which Play() plays.</summary>
        public AnimationClip clip
        {
            get
            {
                if (defaultClip == null && clipLength > 0f) defaultClip = new AnimationClip { name = name, length = clipLength };
                return defaultClip;
            }
            set { defaultClip = value; }
        }

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play() { return PlayClip(clip); }

        /// <summary>Plays the clip of that name; false when there is none.</summary>
        public bool Play(string animation)
        {
            AnimationClip c = clip != null && clip.name == animation ? clip : null;
            if (c == null) Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
            return PlayClip(c);
        }

        private bool PlayClip(AnimationClip c)
        {
            if (c == null) return false;
            playing = c;
            endsAt = Time.time + c.length;
            return true;
        }

        public void Stop() { playing = null; }

        public bool isPlaying { get { return playing != null && Time.time < endsAt; } }
    }

    /// <summary>A blank animation asset: a name and a length in seconds.</summary>
    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
