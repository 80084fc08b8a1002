// Stand-in for the Istrib.Sound microphone capture library: a device, which is not here. Start
// names the output file and Stop leaves a silent recording there (a WAV of the elapsed time), so
// the callers' upload of that file can run.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Istrib.Sound.Formats;

namespace Istrib.Sound.Formats
{
    public enum Mp3BitRate { BitRate32 }

    public class PcmSoundFormat
    {
        public static readonly PcmSoundFormat Pcm44kHz16bitStereo = new PcmSoundFormat();
    }
}

namespace Istrib.Sound
{
    public class SoundCaptureDevice
    {
        public static readonly SoundCaptureDevice Default = new SoundCaptureDevice();
    }

    public class Mp3SoundCapture : Component
    {
        public enum Outputs { Mp3, File }

        private const int SampleRate = 8000;
        private string outputFile;
        private DateTime started;

        public Mp3SoundCapture(IContainer container)
        {
            container.Add(this);
        }

        public SoundCaptureDevice CaptureDevice { get; set; }
        public bool NormalizeVolume { get; set; }
        public Outputs OutputType { get; set; }
        public PcmSoundFormat WaveFormat { get; set; }
        public Mp3BitRate Mp3BitRate { get; set; }
        public bool UseSynchronizationContext { get; set; }
        public bool WaitOnStop { get; set; }

        public void Start(string file)
        {
            outputFile = file;
            started = DateTime.Now;
        }

        public void Stop()
        {
            if (outputFile == null) return;
            int samples = (int)Math.Max(1, (DateTime.Now - started).TotalSeconds * SampleRate);
            using (BinaryWriter writer = new BinaryWriter(File.Create(outputFile)))
            {
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + samples);
                writer.Write("WAVEfmt ".ToCharArray()); writer.Write(16); writer.Write((short)1); writer.Write((short)1);
                writer.Write(SampleRate); writer.Write(SampleRate); writer.Write((short)1); writer.Write((short)8);
                writer.Write("data".ToCharArray()); writer.Write(samples);
                writer.Write(Enumerable.Repeat((byte)128, samples).ToArray());
            }
            outputFile = null;
        }
    }
}
