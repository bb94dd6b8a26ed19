using NAudio.Dsp;
using System;

namespace ATC4DCS_Common
{
    public class AudioEffects
    {
        /// <summary>
        /// Filter state carries over between calls, so one instance should process one continuous
        /// stream at a single sample rate.
        /// </summary>
        private BiQuadFilter _filterLow; //high pass instead of low pass
        private BiQuadFilter _filterHigh; // low pass instead of high pass

        /// <summary>
        /// Together the two filters keep roughly the 300 Hz to 3000 Hz speech band, which gives
        /// the narrow radio sound.
        /// </summary>
        public AudioEffects(int sampleRate)
        {
            _filterLow = BiQuadFilter.HighPassFilter(sampleRate, 300, 1); //high pass instead of low pass
            _filterHigh = BiQuadFilter.LowPassFilter(sampleRate, 3000, 1); // low pass instead of high pass
        }

        // Method to process the output buffer and apply sound-effects
        public void ProcessBuffer(byte[] buffer, int bytesRecorded)
        {
            // Expects 16-bit little-endian PCM, so bytesRecorded should be even; an odd count
            // makes the last read run past the sample.
            for (int i = 0; i < bytesRecorded; i += 2)
            {
                short sampleValue = BitConverter.ToInt16(buffer, i);
                float sample = sampleValue / 32768f;

                // High-pass runs first, then low-pass; soft clipping and tanh act on the
                // band-limited signal.
                sample = _filterLow.Transform(sample);
                sample = _filterHigh.Transform(sample);

                // Soft Clipping
                float threshold = 0.5f;
                float softness = 8.0f;

                // Above the threshold the excess is divided by softness. For example, 0.9 becomes
                // 0.5 + 0.4 / 8 = 0.55.
                if (Math.Abs(sample) > threshold)
                {
                    // Calculate how much to reduce
                    sample = Math.Sign(sample) * (threshold + (Math.Abs(sample) - threshold) / softness);
                }

                // The 2.5 gain adds overdrive, and tanh keeps the result inside (-1, 1). For
                // example, 0.55 becomes tanh(1.375), about 0.88, so the cast below cannot
                // overflow.
                sample = (float)Math.Tanh(sample * 2.5f);

                // Convert back to short and then to bytes
                sampleValue = (short)(sample * short.MaxValue);
                buffer[i] = (byte)(sampleValue & 0xFF);
                buffer[i + 1] = (byte)((sampleValue >> 8) & 0xFF);
            }
        }

        /// <summary>
        /// Returns new 16-bit PCM scaled so the peak reaches about 89.1% of full scale. Silent
        /// input comes back as the same array, and any exception yields an empty array.
        /// </summary>
        public byte[] NormalizeAudio(byte[] inputBytes)
        {
            try
            {
                byte[] outputBytes = new byte[inputBytes.Length];
                int maxSample = 0;

                // Find the maximum sample value
                for (int i = 0; i < inputBytes.Length; i += 2)
                {
                    // Taken as int, so short.MinValue has an absolute value (32768).
                    int sample = Math.Abs((int)BitConverter.ToInt16(inputBytes, i));
                    if (sample > maxSample)
                    {
                        maxSample = sample;
                    }
                }

                // If the maximum sample is zero, return the original data (to avoid division by zero)
                if (maxSample == 0)
                {
                    return inputBytes;
                }

                // Normalize the audio data to 89.1% to avoid clipping
                float scaleFactor = 0.891f * short.MaxValue / maxSample;

                for (int i = 0; i < inputBytes.Length; i += 2)
                {
                    int originalSample = (int)(BitConverter.ToInt16(inputBytes, i) * scaleFactor);

                    // Hard limiting
                    if (originalSample > short.MaxValue)
                    {
                        originalSample = short.MaxValue;
                    }
                    else if (originalSample < short.MinValue)
                    {
                        originalSample = short.MinValue;
                    }

                    short outputSample = (short)originalSample;
                    outputBytes[i] = (byte)(outputSample & 0xFF);
                    outputBytes[i + 1] = (byte)((outputSample >> 8) & 0xFF);
                }

                return outputBytes;
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error pre-processing audio before speech recognition: " + ex.Message);
                return [];
            }
        }
    }
}
