// Stand-in for NAudio's MediaFoundationResampler (NAudio.Wasapi), which needs Windows Media Foundation.
// Same constructor and ResamplerQuality; it converts with NAudio.Core's managed types (sample providers,
// WdlResamplingSampleProvider) to 16-bit PCM or IEEE float at the rate and channel count asked for.
using NAudio.Wave.SampleProviders;

namespace NAudio.Wave
{
    public class MediaFoundationResampler : IWaveProvider, IDisposable
    {
        private readonly IWaveProvider _output;

        public MediaFoundationResampler(IWaveProvider sourceProvider, WaveFormat outputFormat)
        {
            ISampleProvider samples = sourceProvider.ToSampleProvider();
            if (samples.WaveFormat.Channels == 2 && outputFormat.Channels == 1)
                samples = samples.ToMono();
            else if (samples.WaveFormat.Channels == 1 && outputFormat.Channels == 2)
                samples = samples.ToStereo();
            if (samples.WaveFormat.SampleRate != outputFormat.SampleRate)
                samples = new WdlResamplingSampleProvider(samples, outputFormat.SampleRate);
            _output = outputFormat.Encoding == WaveFormatEncoding.IeeeFloat ? samples.ToWaveProvider() : samples.ToWaveProvider16();
            if (!_output.WaveFormat.Equals(outputFormat))
                throw new NotSupportedException("The stand-in resampler cannot give " + outputFormat);
        }

        /// <summary>Kept for the callers; the managed resampler has no quality setting.</summary>
        public int ResamplerQuality { get; set; } = 60;

        public WaveFormat WaveFormat => _output.WaveFormat;

        public int Read(byte[] buffer, int offset, int count) => _output.Read(buffer, offset, count);

        public void Dispose()
        {
        }
    }
}
