/*
 * Holds one client's socket alongside its own receive buffer, a MemoryStream that starts empty for
 * each instance.
 */
using ATC4DCS_Common;
using ATC4DCS_RadioTransmissions;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace ATC4DCS_DCSdataReceiver
{
	internal class ClientConnection
	{
		public Socket Socket { get; set; }

		public MemoryStream ReceiveStream { get; set; } = new MemoryStream();
	}
}
