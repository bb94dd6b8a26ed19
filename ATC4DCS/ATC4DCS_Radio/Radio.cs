using ATC4DCS_Common;
using ATC4DCS_License;
using ATC4DCS_RadioTransmissions;
using System.Net;
using System.Net.Sockets;

namespace ATC4DCS_Radio
{
    /// <summary>
    /// One radio's TCP connection to the communication server, carrying RadioTransmissionContainer
    /// frames both ways. The radio joins its frequency with a Subscribe message and leaves it with an
    /// Unsubscribe message; both go to the server itself on NO_FREQUENCY, with the frequency in the
    /// message. Every frame carries this radio's licence GUID, and receivers tell senders apart by it.
    /// </summary>
    public class Radio
    {
        // Licence GUIDs held by the connected radios of this program, so that each takes its own.
        private static readonly HashSet<Guid> _licensesInUse = new();

        private readonly IPAddress _server;
        private readonly int _port;
        private readonly int _connectTimeout;
        private readonly object _sendLock = new();
        // Senders (by licence GUID) whose transmission on this frequency has begun and not ended.
        private readonly HashSet<Guid> _openTransmissions = new();
        private TcpClient? _client;
        private NetworkStream? _stream;
        private Guid _licenseGuid = Guid.Empty;
        private ulong _frequency;

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<RadioTransmissionReceivedEventArgs> RadioTransmissionReceived;

        /// <summary>Stamped on every message sent.</summary>
        public string Callsign { get; set; }
        public RadioType RadioType { get; set; }
        public DuplexMode DuplexMode { get; set; }
        public bool IsConnected { get { return _stream != null; } }
        /// <summary>True from this radio's begin message until its end message.</summary>
        public bool IsTransmitting { get; private set; }
        /// <summary>True while another radio's transmission on this frequency is open.</summary>
        public bool IsReceiving { get { lock (_openTransmissions) return _openTransmissions.Count > 0; } }

        /// <summary>
        /// DISenabled is not used here: callers put the DIS PDUs in the messages themselves.
        /// </summary>
        /// <param name="connectTimeout">Milliseconds Listen waits for the server to accept.</param>
        public Radio(ulong frequency, string callsign, IPAddress server, int port, bool DISenabled, int connectTimeout)
        {
            _frequency = frequency;
            Callsign = callsign;
            _server = server;
            _port = port;
            _connectTimeout = connectTimeout;
        }

        /// <summary>
        /// While connected, a change leaves the old frequency and joins the new one.
        /// </summary>
        public ulong Frequency
        {
            get { return _frequency; }
            set
            {
                ulong old = _frequency;
                _frequency = value;
                if (old == value || !IsConnected)
                    return;
                lock (_openTransmissions)
                    _openTransmissions.Clear();
                Send(new RadioTransmission(RadioTransmissionType.Unsubscribe) { Frequency = old }, ReservedRadioFrequencies.NO_FREQUENCY);
                Send(new RadioTransmission(RadioTransmissionType.Subscribe) { Frequency = value }, ReservedRadioFrequencies.NO_FREQUENCY);
            }
        }

        /// <summary>
        /// Connects, joins the frequency and starts the receive thread. On failure raises
        /// Disconnected and returns false.
        /// </summary>
        public bool Listen()
        {
            if (IsConnected)
                return true;
            TcpClient client = new TcpClient(_server.AddressFamily);
            try
            {
                if (!client.ConnectAsync(_server, _port).Wait(_connectTimeout))
                    throw new TimeoutException("no answer within " + _connectTimeout + " ms");
                client.NoDelay = true;
                _licenseGuid = TakeLicenseGuid();
                _client = client;
                _stream = client.GetStream();
            }
            catch (Exception ex)
            {
                client.Close();
                Logger.getInstance().Log(LogType.ERROR, "Radio on " + _frequency + " Hz could not connect to the communication server " + _server + ":" + _port + ": " + ex.GetBaseException().Message);
                Disconnected?.Invoke(this, EventArgs.Empty);
                return false;
            }
            // A failed send closes the connection and raises Disconnected.
            if (!Send(new RadioTransmission(RadioTransmissionType.Subscribe) { Frequency = _frequency }, ReservedRadioFrequencies.NO_FREQUENCY))
                return false;
            NetworkStream stream = _stream;
            new Thread(() => Receive(stream)) { IsBackground = true, Name = "Radio " + _frequency }.Start();
            Connected?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Sends the message whole before returning, on its own frequency; a message that carries no
        /// callsign is stamped with Callsign, one that carries its own keeps it.
        /// Does nothing when not connected.
        /// </summary>
        public void TransmitMessage(RadioTransmission message)
        {
            Send(message, message.Frequency);
        }

        /// <summary>
        /// Closes the connection and raises Disconnected, once per connection; callable from any
        /// thread, the receive thread included.
        /// </summary>
        public void CloseConnection()
        {
            TcpClient? client = Interlocked.Exchange(ref _client, null);
            if (client == null)
                return;
            _stream = null;
            IsTransmitting = false;
            lock (_openTransmissions)
                _openTransmissions.Clear();
            lock (_licensesInUse)
                _licensesInUse.Remove(_licenseGuid);
            client.Close();
            Logger.getInstance().Log(LogType.INFORMATION, "Radio on " + _frequency + " Hz disconnected from the communication server.");
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        private bool Send(RadioTransmission message, ulong frequency)
        {
            lock (_sendLock)
            {
                NetworkStream? stream = _stream;
                if (stream == null)
                    return false;
                if (message.Callsign == string.Empty)
                    message.Callsign = Callsign;
                RadioTransmissionContainer container = new RadioTransmissionContainer();
                container.RadioTransmissionType = message.RadioTransmisionType;
                container.Frequency = frequency;
                container.licenseGuid = _licenseGuid;
                container.Payload = message.serialize();
                byte[] frame = container.Serialize();
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception ex)
                {
                    Logger.getInstance().Log(LogType.ERROR, "Radio on " + _frequency + " Hz lost the communication server: " + ex.Message);
                    CloseConnection();
                    return false;
                }
                if (message.RadioTransmisionType == RadioTransmissionType.BeginTransmission)
                    IsTransmitting = true;
                else if (message.RadioTransmisionType == RadioTransmissionType.EndTransmision)
                    IsTransmitting = false;
                return true;
            }
        }

        private void Receive(NetworkStream stream)
        {
            byte[] buffer = new byte[65536];
            byte[] pending = new byte[0];
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    int length = pending.Length;
                    Array.Resize(ref pending, length + read);
                    Buffer.BlockCopy(buffer, 0, pending, length, read);
                    // A frame may arrive in pieces or several in one read.
                    RadioTransmissionContainer container = new RadioTransmissionContainer();
                    while (container.Deserialize(pending))
                    {
                        pending = pending.Skip(RadioTransmissionContainer.containerHeaderSize + container.Size).ToArray();
                        Received(container);
                        container = new RadioTransmissionContainer();
                    }
                }
            }
            catch (Exception) { } // the connection was closed
            // Only the current connection is closed; a reconnect may already have replaced it.
            if (stream == _stream)
                CloseConnection();
        }

        private void Received(RadioTransmissionContainer container)
        {
            // Reception state is updated before handlers run, as they read IsReceiving.
            if (container.Frequency == _frequency || _frequency == ReservedRadioFrequencies.FREQUENCY_ALL)
            {
                lock (_openTransmissions)
                {
                    if (container.RadioTransmissionType == RadioTransmissionType.BeginTransmission)
                        _openTransmissions.Add(container.licenseGuid);
                    else if (container.RadioTransmissionType == RadioTransmissionType.EndTransmision)
                        _openTransmissions.Remove(container.licenseGuid);
                }
            }
            try
            {
                RadioTransmissionReceived?.Invoke(this, new RadioTransmissionReceivedEventArgs(container));
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, "Error handling a received radio transmission: " + ex.Message);
            }
        }

        /// <summary>
        /// A GUID of the installed licence that no other connected radio of this program holds. With
        /// no licence, or all of its GUIDs in use, a fresh GUID that only tells this radio apart;
        /// a server that checks licences refuses it.
        /// </summary>
        private static Guid TakeLicenseGuid()
        {
            Guid[] licenses = LicenseChecker.GetLicense()?.Licenses ?? new Guid[0];
            lock (_licensesInUse)
            {
                Guid guid = licenses.FirstOrDefault(l => !_licensesInUse.Contains(l));
                if (guid == Guid.Empty)
                    guid = Guid.NewGuid();
                _licensesInUse.Add(guid);
                return guid;
            }
        }
    }
}
