/*
 * Plays queued PCM chunks by copying them, from a background thread started in the constructor,
 * into a shared BufferedWaveProvider without overrunning its capacity. Callers push byte arrays
 * with AddAudio while the thread dequeues them in order. Stop ends the feeding loop at once, even
 * mid-chunk, while Finish lets the queue drain first. On exit the thread marks itself stopped and
 * releases its references. The MP3 writer and resampler are only stored and exposed; a 16-bit wave
 * wrapper is rebuilt whenever the resampler is set.
 */
using NAudio.Lame;
using NAudio.Wave.SampleProviders;
using NAudio.Wave;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ATC4DCS_Common
{
    public class AudioFeeder
    {
        private Thread _audioFeeder;
        /// <summary>
        /// Set by Stop and checked by both the outer and inner loops, so the rest of a chunk
        /// already being fed is abandoned.
        /// </summary>
        private bool _gracefulStopRequested;
        /// <summary>
        /// Set by Finish; the thread only acts on it once a dequeue finds the queue empty, so every
        /// chunk queued before then is still fed.
        /// </summary>
        private bool _stopWhenDone;
        private bool _stopped;
        private BufferedWaveProvider _bufferedWaveProvider;
        private ConcurrentQueue<byte[]> _byteQueue;
        /// <summary>
        /// Cleared by AddAudio and set again by the feeder only after a failed dequeue, which
        /// happens after the last chunk has been fully written.
        /// </summary>
        private bool _isEmpty = true;
        private LameMP3FileWriter _writer;
        private WdlResamplingSampleProvider _resampler;
        private SampleToWaveProvider16 _sampleAsWave;

        public bool IsEmpty
        {
            get
            {
                return _isEmpty;
            }
        }

        public bool isDone()
        {
            return _stopped;
        }

        public BufferedWaveProvider BufferedWaveProvider
        {
            get { return _bufferedWaveProvider; }
        }

        public WdlResamplingSampleProvider Resampler
        {
            get { return _resampler; }
            // Keeps the 16-bit wrapper paired with whichever resampler was assigned last.
            set { _resampler = value; _sampleAsWave = new SampleToWaveProvider16(_resampler); }
        }

        public LameMP3FileWriter Recorder
        {
            get { return _writer; }
        }

        /// <summary>
        /// This constructor leaves the writer, the resampler and its wrapper null.
        /// </summary>
        public AudioFeeder(BufferedWaveProvider bwp)
        {
            _bufferedWaveProvider = bwp;
            _byteQueue = new ConcurrentQueue<byte[]>();

            // Start feeding thread

            ThreadStart ts = new ThreadStart(FeedAudio);
            _audioFeeder = new Thread(ts);
            _audioFeeder.Start();
        }

        public AudioFeeder(BufferedWaveProvider bwp, LameMP3FileWriter writer, WdlResamplingSampleProvider resampler)
        {
            _bufferedWaveProvider = bwp;
            _resampler = resampler;
            _writer = writer;
            _sampleAsWave = new SampleToWaveProvider16(_resampler);

            _byteQueue = new ConcurrentQueue<byte[]>();

            // Start feeding thread
            ThreadStart ts = new ThreadStart(FeedAudio);
            _audioFeeder = new Thread(ts);
            _audioFeeder.Start();
        }

        public void AddAudio(byte[] audioBytes)
        {
            // Chunks are dropped once either stop has been requested or the feeder thread has ended
            // (it nulls the queue on exit, also after an exception).
            if (_stopWhenDone || _gracefulStopRequested || _stopped)
                return;

            _byteQueue.Enqueue(audioBytes);
            _isEmpty = false;
        }

        public void FeedAudio()
        {
            try
            {
                while (!_gracefulStopRequested)
                {
                    byte[] audioBytes;

                    if (_byteQueue.TryDequeue(out audioBytes))
                    {
                        int index = 0;
                        int freeSpace = 0;
                        while (index < audioBytes.Length && !_gracefulStopRequested)
                        {
                            // Recomputed on every pass because playback drains the buffer on
                            // another thread between passes.
                            freeSpace = _bufferedWaveProvider.BufferLength - _bufferedWaveProvider.BufferedBytes;

                            if (freeSpace <= 0)
                            {
                                // Buffer is full, wait for it to have space
                                Thread.Sleep(freeSpace / ((_bufferedWaveProvider.WaveFormat.BitsPerSample / 8) * _bufferedWaveProvider.WaveFormat.SampleRate)); // frome byte to seconds 
                            }
                            else
                            {
                                // Determine how much data we can add
                                int dataToAdd = freeSpace;
                                // The last piece of a chunk is capped at what remains, e.g. 4000
                                // bytes free with 1500 left adds just 1500 and ends the inner
                                // loop.
                                if (freeSpace > audioBytes.Length - index)
                                {
                                    dataToAdd = audioBytes.Length - index;
                                }

                                _bufferedWaveProvider.AddSamples(audioBytes, index, dataToAdd);

                                // Move index to next
                                index += dataToAdd;

                                // Wait until this audio chunk is played
                                Thread.Sleep(dataToAdd / ((_bufferedWaveProvider.WaveFormat.BitsPerSample / 8) * _bufferedWaveProvider.WaveFormat.SampleRate)); // frome byte to seconds 
                            }
                        }
                    }
                    else
                    {
                        _isEmpty = true;

                        // Only here, with the queue empty, does a Finish request end the loop.
                        if (_stopWhenDone)
                        {
                            _stopped = true;
                            break;
                        }
                    }

                    // Brief pause so an empty queue does not spin the thread at full speed.
                    Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error while feeding audio: " + ex.Message);
            }

            // Reached after either stop path or after a logged exception, so IsStopped and isDone
            // become true in every case.
            _stopped = true;

            _bufferedWaveProvider = null;
            _resampler = null;
            _audioFeeder = null;
            _byteQueue = null;
        }

        public void Stop()
        {
            _gracefulStopRequested = true;
        }

        public void Finish()
        {
            _stopWhenDone = true;
        }

        public bool IsStopped
        {
            get { return _stopped; }
        }
    }
}
