// Stand-in for the platform's sound classes. There is no speaker here, so nothing is played yet.
using System.IO;

namespace RedFiveLabs.Mobile.Audio
{
    public class SoundSample
    {
    }

    public static class WavLoader
    {
        public static SoundSample Load(Stream stream)
        {
            return new SoundSample();
        }
    }

    public class SoundMixer
    {
        public void Resume() { }
        public void Play(SoundSample sample, int channel, int frequency, int volume) { }
    }

    public class SoundPlayer
    {
        public SoundPlayer(string path) { }
        public bool IsLoadCompleted { get { return false; } }
        public void Play() { }
    }
}
