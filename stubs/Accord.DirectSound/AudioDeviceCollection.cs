// Stand-in for Accord.DirectSound (not served): written from this project's callers only. Linux has
// no DirectSound: the collection lists the sound devices that ALSA reports in /proc/asound/pcm for the
// category asked (capture or playback), each named by its description.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Accord.DirectSound
{
    public enum AudioDeviceCategory
    {
        Output,
        Capture
    }

    public class AudioDeviceInfo
    {
        public AudioDeviceInfo(string description)
        {
            Description = description;
        }

        public string Description { get; }

        public override string ToString() => Description;
    }

    public class AudioDeviceCollection : IEnumerable<AudioDeviceInfo>
    {
        private readonly List<AudioDeviceInfo> devices;

        public AudioDeviceCollection(AudioDeviceCategory category)
        {
            // A line reads "00-00: ID : name : playback 1 : capture 1".
            var kind = category == AudioDeviceCategory.Capture ? "capture" : "playback";
            devices = (File.Exists("/proc/asound/pcm") ? File.ReadAllLines("/proc/asound/pcm") : new string[0])
                .Select(line => line.Split(':').Select(part => part.Trim()).ToArray())
                .Where(parts => parts.Length >= 3 && parts.Skip(3).Any(part => part.StartsWith(kind)))
                .Select(parts => new AudioDeviceInfo(parts[2]))
                .ToList();
        }

        public IEnumerator<AudioDeviceInfo> GetEnumerator() => devices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
