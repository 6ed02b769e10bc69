// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity engine): named groups, no sound.
using System.Collections.Generic;

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        public AudioMixerGroup[] FindMatchingGroups(string subPath) {
            string key = string.IsNullOrEmpty(subPath) ? "Master" : subPath;
            AudioMixerGroup g;
            // Creates unknown groups on request, while Unity returns only existing matches,
            // possibly none.
            if (!groups.TryGetValue(key, out g)) {
                g = new AudioMixerGroup { name = key };
                groups[key] = g;
            }
            return new[] { g };
        }
    }

    public class AudioMixerGroup : Object {
    }
}
