// Stand-in for Unity's AudioClip and AudioSource (there is no sound device: PlayOneShot logs what would play).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log(FormattableString.Invariant($"[audio] {clip.name} volume {volume} pitch {pitch}"));
        }
    }
}
