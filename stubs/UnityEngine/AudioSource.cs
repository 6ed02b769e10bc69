// Stand-in for UnityEngine.AudioSource (Unity engine): playback settings only, no sound.
using UnityEngine.Audio;

namespace UnityEngine {
    /// <summary>
    /// Play, Stop and PlayOneShot make no sound, unlike Unity's.
    /// </summary>
    public sealed class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool mute;
        public AudioMixerGroup outputAudioMixerGroup;

        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
