// Stand-in for the platform's sound classes. WavLoader reads WAV files for real; there is no
// speaker here, so the mixer and the player write a line to standard output for each sound they
// are asked to play.
using System;
using System.IO;
using System.Text;

namespace RedFiveLabs.Mobile.Audio
{
    public class SoundSample
    {
        public int Channels, SampleRate, BitsPerSample;
        public byte[] Data;
    }

    public static class WavLoader
    {
        /// <summary>
        /// Reads a RIFF WAV file's format and data chunks; anything else is refused.
        /// </summary>
        public static SoundSample Load(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF") throw new InvalidDataException("not a RIFF file");
            reader.ReadInt32();
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE") throw new InvalidDataException("not a WAVE file");
            SoundSample sample = null;
            while (sample == null || sample.Data == null)
            {
                string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                byte[] chunk = reader.ReadBytes(reader.ReadInt32());
                if (id == "fmt ")
                {
                    sample = new SoundSample();
                    sample.Channels = BitConverter.ToInt16(chunk, 2);
                    sample.SampleRate = BitConverter.ToInt32(chunk, 4);
                    sample.BitsPerSample = BitConverter.ToInt16(chunk, 14);
                }
                else if (id == "data")
                {
                    if (sample == null) throw new InvalidDataException("data before its format");
                    sample.Data = chunk;
                }
                // Chunks are padded to an even length.
                if (chunk.Length % 2 == 1) reader.ReadByte();
            }
            return sample;
        }
    }

    public class SoundMixer
    {
        public void Resume()
        {
        }

        public void Play(SoundSample sample, int channel, int frequency, int volume)
        {
            Console.WriteLine("SoundMixer: channel {0} plays {1} bytes at {2} Hz, volume {3}", channel, sample.Data.Length, frequency, volume);
        }
    }

    public class SoundPlayer
    {
        string path;
        byte[] data;

        public SoundPlayer(string path)
        {
            this.path = path;
            data = File.ReadAllBytes(path);
        }

        public bool IsLoadCompleted
        {
            get { return data != null; }
        }

        public void Play()
        {
            Console.WriteLine("SoundPlayer: plays {0}, {1} bytes", path, data.Length);
        }
    }
}
