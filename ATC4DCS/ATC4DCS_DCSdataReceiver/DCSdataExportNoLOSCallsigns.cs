using ATC4DCS_Common;
using System;
using System.Collections.Concurrent;

namespace ATC4DCS_DCSdataReceiver
{
	/// <summary>
	/// Callsigns as one comma-joined string, e.g. "A,B,C".
	/// </summary>
	public class DCSdataExportNoLOSCallsigns : DCSdataExport
	{
		// CallsignsInput allows setting the callsigns upon construction, for testing without DCS connection
		public string CallsignsInput
		{
			set
			{
				CallsignsToConcurrentBag(value);
			}
		}

		public ConcurrentBag<string> Callsigns
		{
			get
			{
				return _callsigns;
			}
		}

		// Declared as ConcurrentBag to prevent possible issues with add/remove of elements in UI
		private ConcurrentBag<string> _callsigns = new ConcurrentBag<string>();

		public DCSdataExportNoLOSCallsigns() : base()
		{
			this.MessageType = DCSexportDataType.NoLOSCallsigns;
			this.MessageVersion = 1;
		}

		public override byte[] serialize()
		{
			base.serialize();

			//write callsigns list
			string callsigns = "";
			// ConcurrentBag has no defined order, so callsigns may come out in a different order
			// than they were added.
			foreach (string callsign in _callsigns)
			{
				callsigns += callsign + ",";
			}

			//remove last ','
			if (callsigns.Length > 0)
			{
				callsigns = callsigns.Substring(0, callsigns.Length - 1);
			}

			//write the string to stream
			_writer.Write(callsigns);


			//finalize, if not at derived class
			if (GetType() == typeof(DCSdataExport))
			{
				_writer.Close();
				_memoryStream.Close();
			}

			return _memoryStream.ToArray();
		}

		// Parsing a comma-separated string "CALLSIGN1,CALLSIGN2, ... ,CALLSIGN_N"
		private void CallsignsToConcurrentBag(string callsigns)
		{
			// With null or empty input the bag is left unchanged; otherwise tokens are appended to
			// whatever it already holds, duplicates and empty tokens included.
			if (callsigns == null || callsigns.Length == 0)
			{
				return;
			}

			try
			{
				// A trailing comma in "A,B," yields an empty token, which is added as well.
				string[] tokens = callsigns.Split(',');
				if (tokens.Length > 0)
				{
					foreach (string token in tokens)
					{
						_callsigns.Add(token);
					}
				}
			}
			catch (Exception error)
			{
				Logger.getInstance().Log(LogType.WARNING, "Could not process the provided callsigns: '" + callsigns + "': " + error.Message);
			}
		}

		public override bool deserialize(byte[] bytes)
		{
			try
			{
				//read base class data from stream
				base.deserialize(bytes);

				//read callsigns list
				string callsigns = this._reader.ReadString();
				CallsignsToConcurrentBag(callsigns);

				//finalize, IF DONE AT BASE CLASS
				if (GetType() == typeof(DCSdataExport))
				{
					this._reader.Close();
					this._memoryStream.Close();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}
	}
}
