// Stand-in for NAudio's WaveOut and WaveOutCapabilities (NAudio.WinMM), which call winmm.dll and do not
// run here. One device, "Stand-in speaker": a thread pulls the provider in real time, DesiredLatency ms
// at a time, and writes what it plays to the WAV file named by STANDIN_SPEAKER_WAV (discarded without
// it). The file is kept from Init to Dispose, so Stop and Play again append to it.
using System.Diagnostics;
using System.Threading;

namespace NAudio.Wave
{
    public struct WaveOutCapabilities
    {
        public string ProductName => "Stand-in speaker";
    }

    public class WaveOut : IWavePlayer
    {
        private readonly object _lock = new object();
        private IWaveProvider _provider = null!;
        private WaveFileWriter? _writer;
        private volatile Thread? _thread;

        public static int DeviceCount => 1;

        public static WaveOutCapabilities GetCapabilities(int devNumber) => new WaveOutCapabilities();

        public int DeviceNumber { get; set; }
        public int DesiredLatency { get; set; } = 300;
        /// <summary>Kept for IWavePlayer; nothing sets it and it is not applied.</summary>
        public float Volume { get; set; } = 1;
        public PlaybackState PlaybackState { get; private set; }
        public WaveFormat OutputWaveFormat => _provider.WaveFormat;
        public event EventHandler<StoppedEventArgs>? PlaybackStopped;

        public void Init(IWaveProvider waveProvider)
        {
            _provider = waveProvider;
            string? path = Environment.GetEnvironmentVariable("STANDIN_SPEAKER_WAV");
            if (!string.IsNullOrEmpty(path))
                _writer = new WaveFileWriter(path, waveProvider.WaveFormat);
        }

        public void Play()
        {
            if (PlaybackState == PlaybackState.Playing)
                return;
            PlaybackState = PlaybackState.Playing;
            Thread thread = new Thread(Playback) { IsBackground = true };
            _thread = thread;
            thread.Start();
        }

        public void Pause() => End(PlaybackState.Paused);

        public void Stop() => End(PlaybackState.Stopped);

        /// <summary>Nothing is written once this returns; the thread ends at its next chunk.</summary>
        private void End(PlaybackState state)
        {
            lock (_lock)
            {
                if (PlaybackState == PlaybackState.Playing)
                    PlaybackState = state;
                _thread = null;
            }
        }

        private void Playback()
        {
            Thread me = Thread.CurrentThread;
            WaveFormat format = _provider.WaveFormat;
            byte[] buffer = new byte[format.ConvertLatencyToByteSize(DesiredLatency)];
            Stopwatch clock = Stopwatch.StartNew();
            long played = 0;
            Exception? error = null;
            try
            {
                while (_thread == me)
                {
                    int read = _provider.Read(buffer, 0, buffer.Length);
                    lock (_lock)
                    {
                        if (_thread != me)
                            return;
                        if (read == 0)
                            break;
                        _writer?.Write(buffer, 0, read);
                        _writer?.Flush();
                    }
                    // One chunk is read ahead, then the thread waits until it has played.
                    played += read;
                    int wait = (int)(played * 1000 / format.AverageBytesPerSecond - clock.ElapsedMilliseconds);
                    if (wait > 0)
                        Thread.Sleep(wait);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            // The provider ended or failed.
            lock (_lock)
            {
                if (_thread != me)
                    return;
                _thread = null;
                PlaybackState = PlaybackState.Stopped;
            }
            PlaybackStopped?.Invoke(this, new StoppedEventArgs(error));
        }

        public void Dispose()
        {
            Stop();
            lock (_lock)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }
    }
}
