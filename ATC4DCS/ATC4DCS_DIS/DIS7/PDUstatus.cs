/*
 * Packs the PDU status byte from a set of indicator enums and unpacks it again. Which bits are
 * used depends on PDUType, which PDUHeader copies in before each call: transmitter, signal and
 * receiver PDUs put the radio-attached indicator in bits 4–5, the two intercom PDUs put the
 * intercom-attachment indicator there, and any other type writes zero and leaves the fields
 * unchanged on read. Bit 0 holds the transferred-entity indicator, bits 1–2 the LVC indicator and
 * bit 3 the coupled-extension indicator.
 */
using ATC4DCS_DIS.Utilities;

namespace ATC4DCS_DIS.DIS7
{
    public class PDUstatus
    {
        public PDUstatus()
        {
        }

        public PDUType PDUType { get; set; }

        public TransferredEntityIndicator TransferredEntityIndicator { get; set; }

        public LVCIndicator LVCIndicator { get; set; }

        public CoupledExtensionIndicator CoupledExtensionIndicator { get; set; }

        public RadioAttachedIndicator RadioAttachedIndicator { get; set; }

        public IntercomAttachmentIndicator IntercomAttachmentIndicator { get; set; }

        public IFFSimulationMode IFFSimulationMode { get; set; }

        public void serialize(DISstreamWriter writer)
        {
            var statusBits = serializeBits();
            writer.Write(statusBits);
        }

        /// <summary>
        /// Values are ORed in without masking, so each must fit its field (LVC and attachment 0–3,
        /// the others 0–1) or it spills into higher bits. Example: transferred 1, LVC 2, coupled 0,
        /// radio attached 3 give 1 | 4 | 0 | 48 = 53, bits 0011 0101.
        /// </summary>
        private byte serializeBits()
        {
            byte statusBits = 0;
            PrintByteBits(statusBits);
            //xxxx xxx1
            if (PDUType.Equals(PDUType.TransmitterPDU) || PDUType.Equals(PDUType.SignalPDU) || PDUType.Equals(PDUType.ReceiverPDU))
            {

                statusBits |= (byte)TransferredEntityIndicator;
                PrintByteBits(statusBits);
                //xxxx xx1x
                statusBits |= (byte)((byte)LVCIndicator << 1);
                PrintByteBits(statusBits);
                //xxxx 1xxx
                statusBits |= (byte)((byte)CoupledExtensionIndicator << 3);
                PrintByteBits(statusBits);
                //xx11 xxxx
                statusBits |= (byte)((byte)RadioAttachedIndicator << 4);
                PrintByteBits(statusBits);
            }
            else if (PDUType.Equals(PDUType.IntercomSignalPDU) || PDUType.Equals(PDUType.IntercomControlPDU))
            {
                statusBits |= (byte)TransferredEntityIndicator;
                statusBits |= (byte)((byte)LVCIndicator << 1);
                statusBits |= (byte)((byte)CoupledExtensionIndicator << 3);
                statusBits |= (byte)((byte)IntercomAttachmentIndicator << 4);
            }
            return statusBits;
        }

            /// <summary>
            /// Masks pick each field back out: 1 for bit 0, 6 for bits 1–2, 8 for bit 3 and 48 for
            /// bits 4–5, so decoding 53 yields 1, 2, 0 and 3 again. Bits 6 and 7 are ignored.
            /// </summary>
            private void deserializeBits(byte input)
            {
                PrintByteBits(input);
                if (PDUType.Equals(PDUType.TransmitterPDU) || PDUType.Equals(PDUType.SignalPDU) || PDUType.Equals(PDUType.ReceiverPDU))
                {
                    this.TransferredEntityIndicator = (TransferredEntityIndicator)(1 & input);
                    this.LVCIndicator = (LVCIndicator)((6 & input) >> 1);
                    this.CoupledExtensionIndicator = (CoupledExtensionIndicator)((8 & input) >> 3);
                    this.RadioAttachedIndicator = (RadioAttachedIndicator)((48 & input) >> 4);
                }
                else if (PDUType.Equals(PDUType.IntercomSignalPDU) || PDUType.Equals(PDUType.IntercomControlPDU))
                {
                    this.TransferredEntityIndicator = (TransferredEntityIndicator)(1 & input);
                    this.LVCIndicator = (LVCIndicator)((6 & input) >> 1);
                    this.CoupledExtensionIndicator = (CoupledExtensionIndicator)((8 & input) >> 3);
                    this.IntercomAttachmentIndicator = (IntercomAttachmentIndicator)((48 & input) >> 4);
                }
            }

            public void deserialize(DISstreamReader reader)
        {
            byte status = reader.ReadByte();
            deserializeBits(status);
        }

        /// <summary>
        /// Same printout as PDUHeader.PrintByteBits: a newline, the positions 76543210, a newline,
        /// then the bits.
        /// </summary>
        public static String PrintByteBits(byte value)
        {
            string bitsString = "\n";
            string bitsValues = "";
            for (int i = 7; i >= 0; i--)
            {
                bitsString += i;
                var bitValue = ((value >> i) & 1);
                bitsValues += bitValue;
            }
            return bitsString + "\n" + bitsValues;
        }

        /// <summary>
        /// Lists both attachment indicators whatever the PDU type, so one of them just shows
        /// whatever it last held.
        /// </summary>
        public override string ToString()
        {
            return  ""+
            "TransferredEntityIndicator: " + TransferredEntityIndicator + "\n" +
            "LVCIndicator: " + LVCIndicator + "\n" +
            "CoupledExtensionIndicator: " + CoupledExtensionIndicator + "\n" +
            "RadioAttachedIndicator: " + RadioAttachedIndicator + "\n" +
            "IntercomAttachmentIndicator: " + IntercomAttachmentIndicator + "\n";
        }
    }
}
