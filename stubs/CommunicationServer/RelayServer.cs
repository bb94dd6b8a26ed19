// Stand-in for the communication server that radios join (a game's server, not rebuilt here). It
// only relays RadioTransmissionContainer frames (32-byte little-endian header, then the payload): it
// keeps each connection's frequencies from its Subscribe and Unsubscribe messages (sent on
// NO_FREQUENCY) and passes every other frame to the other connections on its frequency or on
// FREQUENCY_ALL. No licence logic. Usage: mono CommunicationServer.exe [address] [port]
// (default 127.0.0.1 60000).
using System.Net;
using System.Net.Sockets;

namespace CommunicationServerStandIn
{
    public class RelayServer
    {
        private const int HeaderSize = 32;
        private const int Subscribe = 1, Unsubscribe = 2;
        private const ulong NO_FREQUENCY = 0, FREQUENCY_ALL = 1;

        private readonly TcpListener _listener;
        private readonly Dictionary<TcpClient, HashSet<ulong>> _clients = new();

        public RelayServer(IPAddress address, int port)
        {
            _listener = new TcpListener(address, port);
        }

        /// <summary>The port listened on; useful after starting on port 0.</summary>
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                foreach (TcpClient client in _clients.Keys)
                    client.Close();
                _clients.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    lock (_clients)
                        _clients[client] = new HashSet<ulong>();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { } // Stop() ends the accept loop.
        }

        private void Serve(TcpClient client)
        {
            try
            {
                // ReadBytes waits for the whole count, so split and joined TCP segments both end
                // up as whole frames.
                BinaryReader reader = new BinaryReader(client.GetStream());
                while (true)
                {
                    byte[] header = reader.ReadBytes(HeaderSize);
                    if (header.Length < HeaderSize) break;
                    int size = BitConverter.ToInt32(header, 0);
                    int type = BitConverter.ToInt32(header, 4);
                    ulong frequency = BitConverter.ToUInt64(header, 8);
                    byte[] payload = reader.ReadBytes(size);
                    if (payload.Length < size) break;

                    if (type == Subscribe || type == Unsubscribe)
                    {
                        // Message header: int32 type, int32 version, callsign string, uint64 frequency.
                        BinaryReader message = new BinaryReader(new MemoryStream(payload));
                        message.ReadBytes(8);
                        message.ReadString();
                        ulong joined = message.ReadUInt64();
                        lock (_clients)
                        {
                            if (!_clients.TryGetValue(client, out HashSet<ulong> subscriptions)) break;
                            if (type == Subscribe) subscriptions.Add(joined);
                            else subscriptions.Remove(joined);
                        }
                    }
                    if (frequency == NO_FREQUENCY) continue;

                    byte[] frame = new byte[HeaderSize + size];
                    header.CopyTo(frame, 0);
                    payload.CopyTo(frame, HeaderSize);
                    lock (_clients)
                    {
                        foreach (KeyValuePair<TcpClient, HashSet<ulong>> other in _clients)
                        {
                            if (other.Key == client || !(other.Value.Contains(frequency) || other.Value.Contains(FREQUENCY_ALL)))
                                continue;
                            try { other.Key.GetStream().Write(frame, 0, frame.Length); }
                            catch (Exception) { other.Key.Close(); } // its own Serve thread drops it
                        }
                    }
                }
            }
            catch (Exception) { }
            lock (_clients)
                _clients.Remove(client);
            client.Close();
        }

        public static void Main(string[] args)
        {
            IPAddress address = args.Length > 0 ? IPAddress.Parse(args[0]) : IPAddress.Loopback;
            int port = args.Length > 1 ? int.Parse(args[1]) : 60000;
            new RelayServer(address, port).Start();
            Console.WriteLine("Communication server stand-in relaying on " + address + ":" + port + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
