// Stand-in for NAudio's WaveInEvent and WaveInCapabilities (NAudio.WinMM), which call winmm.dll and do
// not run here. One device, "Stand-in microphone": every BufferMilliseconds it raises DataAvailable with
// audio in its WaveFormat from the WAV file named by STANDIN_MICROPHONE_WAV, converted to that format and
// looped, or with silence without it.
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
    public struct WaveInCapabilities
    {
        public string ProductName => "Stand-in microphone";
    }

    public class WaveInEvent : IDisposable
    {
        private volatile Thread? _thread;

        public static int DeviceCount => 1;

        public static WaveInCapabilities GetCapabilities(int devNumber) => new WaveInCapabilities();

        public int DeviceNumber { get; set; }
        public int BufferMilliseconds { get; set; } = 100;
        public WaveFormat WaveFormat { get; set; } = new WaveFormat(8000, 16, 1);
        public event EventHandler<WaveInEventArgs>? DataAvailable;

        public void StartRecording()
        {
            if (_thread != null)
                throw new InvalidOperationException("Already recording");
            byte[] audio = ReadMicrophoneWav();
            Thread thread = new Thread(() => Record(audio)) { IsBackground = true };
            _thread = thread;
            thread.Start();
        }

        private byte[] ReadMicrophoneWav()
        {
            string? path = Environment.GetEnvironmentVariable("STANDIN_MICROPHONE_WAV");
            if (string.IsNullOrEmpty(path))
                return new byte[0];
            using (WaveFileReader reader = new WaveFileReader(path))
            using (MediaFoundationResampler converter = new MediaFoundationResampler(reader, WaveFormat))
            using (MemoryStream audio = new MemoryStream())
            {
                byte[] buffer = new byte[WaveFormat.AverageBytesPerSecond];
                int read;
                while ((read = converter.Read(buffer, 0, buffer.Length)) > 0)
                    audio.Write(buffer, 0, read);
                return audio.ToArray();
            }
        }

        private void Record(byte[] audio)
        {
            Thread me = Thread.CurrentThread;
            int size = WaveFormat.ConvertLatencyToByteSize(BufferMilliseconds);
            Stopwatch clock = Stopwatch.StartNew();
            int position = 0;
            try
            {
                for (long n = 1; _thread == me; n++)
                {
                    int wait = (int)(n * BufferMilliseconds - clock.ElapsedMilliseconds);
                    if (wait > 0)
                        Thread.Sleep(wait);
                    if (_thread != me)
                        return;
                    byte[] buffer = new byte[size];
                    for (int i = 0; i < size && audio.Length > 0; i++)
                    {
                        buffer[i] = audio[position];
                        position = (position + 1) % audio.Length;
                    }
                    DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, size));
                }
            }
            catch (Exception)
            {
                // As with NAudio's WaveInEvent, an exception in a handler ends the recording.
                if (_thread == me)
                    _thread = null;
            }
        }

        /// <summary>No DataAvailable starts after this returns; one already running may finish.</summary>
        public void StopRecording() => _thread = null;

        public void Dispose() => StopRecording();
    }
}
