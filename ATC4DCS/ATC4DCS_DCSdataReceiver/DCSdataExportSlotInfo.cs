/*
 * Carries a DCS slot string after the common header and maps it to and from a zero-based seat
 * number. serialize writes the slot string, which only the Seat setter or deserialize assign.
 */
using ATC4DCS_Common;
using System;

namespace ATC4DCS_DCSdataReceiver
{
	public class DCSdataExportSlotInfo : DCSdataExport
	{
		// When in multi-crew mode the format is like 01_2 for the second back seat.

		private string _slot;
		private int _seat;
		public int Seat
		{
			get
			{
				return _seat;
			}
			set
			{
				_seat = value;
				_slot = Seat.ToString();
				// Seat 0 gives "0"; seat 2 gives "2_3", the suffix being the seat plus one.
				if (_seat > 0)
				{
					_slot += "_" + (_seat + 1).ToString();
				}
			}
		}

		public DCSdataExportSlotInfo() : base()
		{
			MessageType = DCSexportDataType.CLIENT_HOOK_SLOT_INFO;
			MessageVersion = 1;
		}

		public override byte[] serialize()
		{
			base.serialize();
			_writer.Write(_slot);

			if (GetType() == typeof(DCSdataExport))
			{
				_writer.Close();
				_memoryStream.Close();
			}

			return _memoryStream.ToArray();
		}

		private void SlotStringToSeat()
		{
			// A slot without '_' leaves the seat as it was, 0 on a new instance.
			if (_slot != null && !_slot.Contains("_"))
			{
				return;
			}

			try
			{
				int idx = _slot.IndexOf('_');
				string seat = _slot.Substring(idx + 1);
				// For "01_2" the text after '_' is "2", giving seat 1; an unparsable suffix is
				// logged and the seat kept.
				_seat = int.Parse(seat) - 1;
			}
			catch (Exception error)
			{
				Logger.getInstance().Log(LogType.WARNING, "Could not process DCS slot with value '" + _slot + "': " + error.Message);
			}
		}

		public override bool deserialize(byte[] bytes)
		{
			try
			{
				base.deserialize(bytes);
				_slot = _reader.ReadString(); // 01 or 01_2
				SlotStringToSeat(); // transform to seat number (0, 1, 2, ..)

				if (GetType() == typeof(DCSdataExport))
				{
					_reader.Close();
					_memoryStream.Close();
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
