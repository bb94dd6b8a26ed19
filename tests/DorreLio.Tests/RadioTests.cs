/*
 * Tests radio connection, frequency subscription and transmission against a fresh Relay per test,
 * which Dispose releases. Each test creates radios with NewRadio and subscribes them with Listen,
 * which returns a blocking queue of received containers. It then calls Settle so pending frames
 * land and asserts on what arrives within Wait. A transmission is sent as begin, voice and end, so
 * one transmission yields three received items.
 */
using ATC4DCS_Radio;
using ATC4DCS_RadioTransmissions;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace DorreLio.Tests
{
    /// <summary>
    /// Job 4 (connect / disconnect), 5 and 6 (transmit / receive) at the radio level: Radios talking
    /// through the stand-in communication server on 127.0.0.1 and a free port.
    /// </summary>
    public class RadioTests : IDisposable
    {
        /// <summary>
        /// Two distinct frequencies let a test check that a radio on one frequency gets no traffic
        /// sent on the other.
        /// </summary>
        private const ulong F1 = 251000000, F2 = 243000000;
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        private readonly Relay _relay = new();

        public void Dispose() => _relay.Dispose();

        private static void Settle()
        {
            Thread.Sleep(300); // lets frames on other connections reach the server and the radios
        }

        private static void SendTransmission(Radio radio, byte[] audio)
        {
            // All three messages take the radio's current Frequency, so after a frequency change
            // they follow the new value.
            radio.TransmitMessage(new RadioTransmissionBeginTransmission { Frequency = radio.Frequency });
            var voice = new RadioTransmissionContentVoice { Frequency = radio.Frequency, VoiceData = audio, SampleRate = 8000 };
            radio.TransmitMessage(voice);
            radio.TransmitMessage(new RadioTransmissionEndTransmission { Frequency = radio.Frequency });
        }

        private static RadioTransmissionContainer Next(BlockingCollection<RadioTransmissionContainer> received)
        {
            // TryTake blocks for up to Wait and then fails with a message instead of hanging the
            // test run.
            Assert.True(received.TryTake(out var item, Wait), "nothing received");
            return item;
        }

        [Fact]
        public void FrequencyChange_MovesTheSubscription()
        {
            Radio onF1 = _relay.NewRadio(F1, "VIPER 1");
            Radio onF2 = _relay.NewRadio(F2, "VIPER 2");
            _relay.Listen(onF1);
            _relay.Listen(onF2);
            Radio moving = _relay.NewRadio(F2, "VIPER 3");
            var received = _relay.Listen(moving);
            Settle();

            // Setting Frequency on a radio that is already listening should move its subscription
            // from F2 to F1.
            moving.Frequency = F1;
            Settle();
            // The transmission on F2 must not reach the moving radio, while the one on F1 must.
            SendTransmission(onF2, new byte[320]);
            SendTransmission(onF1, new byte[320]);

            // Three items means the begin, voice and end of the F1 transmission, each checked for
            // frequency F1.
            for (int i = 0; i < 3; i++)
                Assert.Equal(F1, Next(received).Frequency);
            // Waiting again gives any late item time to arrive, so the zero count proves nothing
            // from F2 came through.
            Settle();
            Assert.Equal(0, received.Count);
        }

        /// <summary>Job 15: RadioFeeder sends queued audio as begin, voice and end; with DIS as Signal PDUs of at most 1492 bytes.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RadioFeeder_SendsQueuedAudioAsBeginVoiceAndEnd(bool DISenabled)
        {
            Radio sender = _relay.NewRadio(F1, "TOWER");
            _relay.Listen(sender);
            var received = _relay.Listen(_relay.NewRadio(F1, "VIPER 2"));
            Settle();
            // The repeating 0 to 255 byte pattern makes lost, duplicated or reordered chunks show
            // up in the final comparison.
            byte[] audio = Enumerable.Range(0, 3200).Select(i => (byte)i).ToArray();
            var feeder = new RadioFeeder(sender, 8000, 16, DISenabled, 1, 13, 7, 2, 1, ATC4DCS_DIS.DIS7.Country.Russia, 41.9, 41.7, 100, 5);
            try
            {
                feeder.AddAudio(audio);
                feeder.SynthesizeComplete();

                var item = Next(received);
                Assert.Equal(RadioTransmissionType.BeginTransmission, item.RadioTransmissionType);
                var begin = new RadioTransmissionBeginTransmission();
                begin.deserialize(item.Payload);
                Assert.Equal(F1, begin.TransmitterPdu.Frequency);
                if (DISenabled)
                    Assert.Equal(ATC4DCS_DIS.DIS7.Country.Russia, begin.TransmitterPdu.RadioType.Country);
                var sent = new List<byte>();
                // Voice items are collected until the first other item, which must be the end
                // message.
                while ((item = Next(received)).RadioTransmissionType == RadioTransmissionType.ContentVoice)
                {
                    var voice = new RadioTransmissionContentVoice();
                    voice.deserialize(item.Payload);
                    Assert.Equal(DISenabled, voice.SignalPDU != null);
                    // With DIS the audio travels in the Signal PDU, capped at 1492 bytes. Two PDUs
                    // hold at most 2984 bytes, so the 3200 bytes need at least three.
                    byte[] data = DISenabled ? voice.SignalPDU.Data : voice.VoiceData;
                    if (DISenabled)
                        Assert.InRange(data.Length, 1, 1492);
                    Assert.Equal(8000u, DISenabled ? voice.SignalPDU.SampleRate : voice.SampleRate);
                    sent.AddRange(data);
                }
                Assert.Equal(RadioTransmissionType.EndTransmision, item.RadioTransmissionType);
                Assert.Equal(audio, sent);
            }
            finally
            {
                // Stopping in finally shuts the feeder down even when an assertion throws.
                feeder.Stop();
            }
        }

        [Fact]
        public void StoppingServer_RaisesDisconnected()
        {
            Radio radio = _relay.NewRadio(F1, "VIPER 1");
            var disconnected = new ManualResetEventSlim();
            radio.Disconnected += (s, e) => disconnected.Set();
            _relay.Listen(radio);
            Assert.True(radio.IsConnected);

            _relay.Server.Stop();

            // The wait is bounded, so a missing Disconnected event fails the test after five
            // seconds.
            Assert.True(disconnected.Wait(Wait));
            Assert.False(radio.IsConnected);
        }

        [Fact]
        public void Listen_OnClosedPort_ReturnsFalseAndRaisesDisconnected()
        {
            // Port 0 makes the system pick a free port. Stopping the listener right away leaves
            // that port with no listener.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Radio radio = new Radio(F1, "VIPER 1", IPAddress.Loopback, closedPort, false, 500);
            bool disconnected = false;
            radio.Disconnected += (s, e) => disconnected = true;

            Assert.False(radio.Listen());
            // The flag is read with no wait, so the test expects Disconnected to have been raised
            // before Listen returns.
            Assert.True(disconnected);
            Assert.False(radio.IsConnected);
        }
    }
}
