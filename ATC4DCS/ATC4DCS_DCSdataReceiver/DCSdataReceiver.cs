namespace ATC4DCS_DCSdataReceiver
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;

    using System.Threading;

    using ATC4DCS_RadioTransmissions;
    using ATC4DCS_Common;
    using static ATC4DCS_RadioTransmissions.ReservedRadioFrequencies;

    using System.IO;


    /// <summary>
    /// The DCSdataReceiver starts a listener thread that accepts connections from DCS on the configured port.
    /// Received export data is decoded and passed on by raising events.
    /// </summary>
    public class DCSdataReceiver
    {
        private readonly List<ClientConnection> _clients = new();
        private readonly object _clientsLock = new();

        private Thread? _listenerThread;
        private Socket? _listener;
        private bool _gracefullStopRequested;

        // Receive buffer size in bytes (normally approx. 18 kB)
        private const int _receiveBufferSize = 1024*18;

        private IPAddress? _serverIP;
        private int _serverPort;
        private int _DCSdataReceiverPort;
        private MemoryStream _receiveStream;
        private Socket _socket;

        private DCSdataReceiverConfiguration _configuration;

        private bool _isConnected;
        private bool _isInMission = false;
        private bool _isPlayerInSlot = false;

        /// <summary>
        /// Raised when a DCS data transmission has arrived
        /// </summary>
        public event EventHandler<DCSdataReceivedEventArgs> DCSdataReceived;

        /// <summary>
        /// Raised when the a DCS client connects to this interface
        /// </summary>
        public event EventHandler DCS_Connected;
        /// <summary>
        /// Raised when the a DCS client disconnects from this interface
        /// </summary>
        public event EventHandler DCS_Disconnected;

        /// <summary>
        /// Raised when this interface is ready to receive DCS export data
        /// This event has been added for integrated applications where the startup of the receiver and the decoder 
        /// raises null exceptions
        /// </summary>
        public event EventHandler ConnectorReady;

        public bool IsInMission
        {
            get { return _isInMission; }            
        }

        public bool IsPlayerInSlot
        {
            get { return _isPlayerInSlot; }
        }

        public event EventHandler<FailedToStartEventArgs> FailedToStart;

        /// <summary>
        /// Create a new instance of this class
        /// </summary>
        public DCSdataReceiver()
        {            
            _receiveStream = new MemoryStream();            
        }

        public DCSdataReceiver(int port)
        {
            _receiveStream = new MemoryStream();
            _DCSdataReceiverPort = port;
        }

        protected virtual void OnFailedToStart(FailedToStartEventArgs e)
        {
            try
            {
                FailedToStart?.Invoke(this, e);
            }
            catch (Exception ex)
            { 
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }          
        }

        public void doWork()
        {
            try
            {
                Logger.getInstance().Log(LogType.INFORMATION, "Starting DCS data receiver ...");

                try
                {
                    _configuration = DCSdataReceiverConfiguration.Load();

                    _serverIP = IPAddress.Parse(_configuration.DCSclientIP);
                    _serverPort = _configuration.DCSclientPort;

                    if (_DCSdataReceiverPort != 0)
                        _serverPort = _DCSdataReceiverPort;
                }
                catch (Exception ex)
                {
                    Logger.getInstance().Log(LogType.ERROR, "Could not load the DCSdataReceiver configuratoin: " + ex.Message);
                    throw; // reported as the failure to start
                }

                

                Logger.getInstance().Log(LogType.INFORMATION, string.Format("DCS data receiver is listening on IP Address: {0}:{1}", _serverIP.ToString(), _serverPort.ToString()));

                IPEndPoint localEndpoint = new IPEndPoint(_serverIP, _serverPort);

                // Prepare the listener socket
                _listener = new Socket(localEndpoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                _listener.Bind(localEndpoint);
                _listener.Listen((int)SocketOptionName.MaxConnections);
                                
                Logger.getInstance().Log(LogType.INFORMATION, "DCS data receiver is running");
                ConnectorReady?.Invoke(this, new EventArgs());

                _listener.BeginAccept(new AsyncCallback(onNewConnection), null);    

                while (!_gracefullStopRequested)
                {
                    Thread.Sleep(100);
                }

                // Close the DCS client socket if necessary
                CloseAllConnections();

                // Shut down the listener
                Logger.getInstance().Log(LogType.DEBUG, "Disconnecting the port..");
                if (_listener.Connected)
                {
                    foreach (var client in _clients)
                    {
                        client.Socket.Close();
                    }
                    _listener.Disconnect(false);


                    OnDCS_Disconnected(null);
                }

                Logger.getInstance().Log(LogType.DEBUG, "Closing the port..");
                _listener.Close();
                _listener.Dispose();               
                Logger.getInstance().Log(LogType.INFORMATION, "DCS data receiver stopped on request");
            }
            catch (Exception ex)
            {
                OnFailedToStart(new FailedToStartEventArgs(ex.Message));
                Logger.getInstance().Log(LogType.ERROR, ex.ToString());                
            }
        }

        /// <summary>
        /// Close the accepted socket connections
        /// </summary>
        private void CloseAllConnections()
        {
            lock (_clientsLock)
            {
                foreach (var client in _clients.ToList())
                {
                    Logger.getInstance().Log(LogType.DEBUG, "Disconnecting accepted connection");
                    client.Socket.Close();
                    client.Socket.Dispose();
                }
            }

            OnDCS_Disconnected(null);
        }

        public void start()
        {
            // Start the DCS data receiver listener thread
            _listenerThread = new Thread(doWork);
            _listenerThread.Start();
        }

        private void onNewConnection(IAsyncResult ar)
        {
            try
            {
                Socket socket = _listener.EndAccept(ar);
                Logger.getInstance().Log(LogType.INFORMATION, string.Format("Accepted connection from {0}", socket.RemoteEndPoint.ToString()));
                OnDCS_Connected(EventArgs.Empty);

                var client = new ClientConnection { Socket = socket };
                lock (_clientsLock)
                {
                    _clients.Add(client);
                }

                // Start receiving data asynchronously                
                socket.BeginReceive(new byte[1], 0, 0, SocketFlags.None, new AsyncCallback(onDataReceived), client);
            }
            catch (SocketException)
            {
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.ToString());
            }
            finally
            {
                // Continue the accept operation for more connections, also after one that failed
                if (!_gracefullStopRequested)
                    _listener.BeginAccept(new AsyncCallback(onNewConnection), null);
            }
        }

        private void onDataReceived(IAsyncResult ar)
        { 
            try
            {
                ClientConnection client = (ClientConnection)ar.AsyncState;
                if (client.Socket == null)
                {
                    Logger.getInstance().Log(LogType.WARNING, string.Format("Socket {0} no longer available.", _socket.RemoteEndPoint.ToString()));
                    lock (_clientsLock)
                    {
                        _clients.Remove(client);
                        OnDCS_Disconnected(EventArgs.Empty);
                    }

                    return;
                }
                
                client.Socket.EndReceive(ar);

                // Create a buffer for incoming data
                byte[] received = new byte[_receiveBufferSize];
                
                // Receive the data
                int bytesReceived = client.Socket.Receive(received);
                
                if (bytesReceived == 0)
                {
                    DropClient(client); // DCS closed the connection
                    return;
                }
                
                // Resize the buffer to the amount of bytes received
                Array.Resize(ref received, bytesReceived);
                
                // Process the received data
                ProcessBytesReceived(client, received);
            }
            catch(Exception ex)
            {                
                Logger.getInstance().Log(LogType.DEBUG, string.Format("Connection to DCS was lost.") );
                DropClient((ClientConnection)ar.AsyncState);
            }
        }

        private void ProcessBytesReceived(ClientConnection client, byte[] bytesReceived)
        {
            try
            {
                // Write the bytes to the receive stream
                client.ReceiveStream.Write(bytesReceived, 0, bytesReceived.Length);

                // Get the consolidated bytes
                byte[] consolidated = client.ReceiveStream.ToArray();

                // Try to decode the consolidated message
                int flushOffset = 0;
                DCSexportDataContainer export = new DCSexportDataContainer();
                
                if (export.deserialize(consolidated))
                {
                    // Close the stream
                    client.ReceiveStream.Close();
                    
                    // Create a new receive stream
                    client.ReceiveStream = new MemoryStream();
                    
                    // Calculate the complete size of the transmission
                    flushOffset = export.Size + DCSexportDataContainer.containerHeaderSize;

                    // Handle the data transmission
                    HandleTransmission(export);

                    // Check for more data
                    if (consolidated.Length > flushOffset)
                    {
                        int amountOfBytesLeft = consolidated.Length - flushOffset;
                        byte[] dataLeft = new byte[amountOfBytesLeft];
                        Buffer.BlockCopy(consolidated, flushOffset, dataLeft, 0, amountOfBytesLeft);

                        // Handle the left-over bytes
                        ProcessBytesReceived(client, dataLeft);
                    }
                    else
                    { 
                        client.Socket.BeginReceive(new byte[1], 0, 0, SocketFlags.None, new AsyncCallback(onDataReceived), client);
                    }      
                }
                else
                {
                    // Not enough bytes were received to decode the container
                    client.Socket.BeginReceive(new byte[1], 0, 0, SocketFlags.None, new AsyncCallback(onDataReceived), client);
                } 
            }
            catch(Exception ex)
            {
                if (client.Socket != null)
                {
                    if (client.Socket.RemoteEndPoint != null)
                        Logger.getInstance().Log(LogType.ERROR, string.Format("Error while processing bytes from {0}; {1}", client.Socket.RemoteEndPoint.ToString(), ex.Message));
                }
                else
                    Logger.getInstance().Log(LogType.ERROR, string.Format("Error while processing bytes {0}", ex.Message));

                if (ex is InvalidDataException || ex is SocketException)
                {
                    DropClient(client); // the stream framing is broken or the connection lost; reported there
                }
            }
        }

        /// <summary>Closes the connection, drops it with its buffered data and reports it.</summary>
        private void DropClient(ClientConnection client)
        {
            client.ReceiveStream.Close();
            client.Socket?.Close();
            lock (_clientsLock)
            {
                _clients.Remove(client);
            }
            OnDCS_Disconnected(EventArgs.Empty);
        }

        private void HandleTransmission(DCSexportDataContainer data)
        {
            try
            {
                // Deseralize the radio transmission
                DCSdataReceivedEventArgs e = new DCSdataReceivedEventArgs(data);

                // Check what we got here
                switch (data.MessageType)
                {
                    case DCSexportDataType.Control_CONNECT:

                        _isInMission = true;

                        // Raise an event signaling a mission start, 
                        OnDCSDataReceived(e);
                        break;

                    case DCSexportDataType.Control_DISCONNECT:

                        _isInMission = false;
                        OnDCSDataReceived(e);
                        break;

                    case DCSexportDataType.Control_PLAYERSTART:

                        _isPlayerInSlot = true;
                        OnDCSDataReceived(e);
                        break;

                    case DCSexportDataType.Control_PLAYERSTOP:

                        _isPlayerInSlot = false;
                        OnDCSDataReceived(e);
                        break;

                    default:

                        // Raise the call-received event                                    
                        OnDCSDataReceived(e);
                        break;
                }
            }
            catch (Exception ex)
            {                
                Logger.getInstance().Log(LogType.ERROR, ex.ToString());
            }            
        }

        private void PrintContentToConsole(RadioTransmissionContentText transmission, Socket socket)
        {
            Logger.getInstance().Log(LogType.DEBUG, string.Format("Text message \"{0}\" received from {1}", transmission.Content, socket.RemoteEndPoint.ToString()));            
        }

        private void CleanupDisconnectedSockets()
        {
            _socket = null;            
        }

        public void stop()
        {
            if (_gracefullStopRequested)
                return;

            Logger.getInstance().Log(LogType.INFORMATION, "Stopping DCS data receiver...");
                        
            _gracefullStopRequested = true;
        }               
       
        /// <summary>
        /// Raised the DCS data received event
        /// </summary>
        protected virtual void OnDCSDataReceived(DCSdataReceivedEventArgs e)
        {
            try
            {
                DCSdataReceived?.Invoke(this, e);
            }
            catch (Exception ex)
            { 
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
            
        }

        /// <summary>
        /// Raised when the a DCS client connects to this interface
        /// </summary>
        protected virtual void OnDCS_Connected(EventArgs e)
        {
            try
            {
                _isConnected = true;
                DCS_Connected?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        /// <summary>
        /// Raised when the a DCS client disconnects from this interface
        /// </summary>
        protected virtual void OnDCS_Disconnected(EventArgs e)
        {
            try
            {
                _isConnected = false;
                DCS_Disconnected?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                Logger.getInstance().Log(LogType.ERROR, ex.Message);
            }
        }

        public bool IsConnected
        {
            get { return _isConnected; }
        }
        
    }
}
