// Stand-in for Unity's audio and particles: AudioSource, AudioClip and ParticleSystem. No sound
// is made and no particle drawn: a source or system is "playing" from Play until Stop (a
// non-looping source until its clip's length has passed on the engine clock).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float mLength;

        public float length { get { return mLength; } }
    }

    public sealed class AudioSource : Behaviour
    {
        float mStartTime;
        bool mPlaying;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        internal override void FillAsPlaceholder()
        {
            if ((object)clip != null) return;
            clip = new AudioClip();
            clip.name = name;
        }

        public bool isPlaying
        {
            get
            {
                if (!mPlaying || (object)clip == null) return false;
                return loop || Time.time - mStartTime < clip.length / (pitch == 0f ? 1f : System.Math.Abs(pitch));
            }
        }

        public void Play()
        {
            mPlaying = true;
            mStartTime = Time.time;
        }

        public void Stop() { mPlaying = false; }

        public void Pause() { mPlaying = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class ParticleSystem : Component
    {
        bool mPlaying;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;

        public bool isPlaying { get { return mPlaying; } }

        public void Play() { mPlaying = true; }

        public void Stop() { mPlaying = false; }

        public void Pause() { mPlaying = false; }

        public void Clear() { }
    }
}
