/*
 * Wraps a received DCSexportDataContainer for event handlers; the constructor stores it and then
 * passes it to Decode.
 */
using System;

namespace ATC4DCS_DCSdataReceiver
{
	public partial class DCSdataReceivedEventArgs : EventArgs
	{
		private DCSexportDataContainer _data;

		public DCSdataReceivedEventArgs(DCSexportDataContainer message) : base()
		{
			this._data = message;
			Decode(message);
		}

		public DCSexportDataContainer Data
		{
			get { return this._data; }
			set { this._data = value; }
		}
	}
}
