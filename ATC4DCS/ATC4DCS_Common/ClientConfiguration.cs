/*
 * Holds the client's server address, port and log level as plain properties over private fields,
 * with no validation.
 */
namespace ATC4DCS_Common
{
    public class ClientConfiguration
    {
        private string _serverIP;
        /// <summary>
        /// The port is kept as text and never parsed here, so an empty or non-numeric value is
        /// accepted as is.
        /// </summary>
        private string _serverPort;
        /// <summary>
        /// Until set, this is LogType's zero value, ERROR, not ALWAYS.
        /// </summary>
        private LogType _logLevel;

        public string ServerIP
        {
            get
            {
                return _serverIP;
            }

            set
            {
                _serverIP = value;
            }
        }

        public string ServerPort
        {
            get
            {
                return _serverPort;
            }

            set
            {
                _serverPort = value;
            }
        }

        public LogType LogLevel
        {
            get
            {
                return _logLevel;
            }

            set
            {
                _logLevel = value;
            }
        }
    }
}
