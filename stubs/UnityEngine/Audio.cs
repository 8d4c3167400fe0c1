// Stand-in for Unity's audio and particles: AudioSource, AudioClip and ParticleSystem. No sound
// is made and no particle drawn: these hold the values the code sets (a source's clip, volume,
// pitch, loop, a system's start values); Play and Stop have nothing to sound or show.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        internal override void FillAsPlaceholder()
        {
            if ((object)clip != null) return;
            clip = new AudioClip();
            clip.name = name;
        }

        /// <summary>Nothing sounds here.</summary>
        public void Play() { }

        public void Stop() { }

        /// <summary>A one-shot overlaps the source's own clip; with no sound there is nothing to keep.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class ParticleSystem : Component
    {
        public float startSize = 1f;
        public Color startColor = Color.white;
        public bool playOnAwake = true;
        /// <summary>Unity's default system length, in seconds.</summary>
        public float duration = 5f;

        /// <summary>Nothing is drawn here.</summary>
        public void Play() { }
    }
}
