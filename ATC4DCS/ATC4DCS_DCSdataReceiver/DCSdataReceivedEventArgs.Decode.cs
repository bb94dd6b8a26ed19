/*
 * Carries DCS export data to DCSdataReceived handlers. The data is either given ready-made to the
 * constructor or built from a container by Decode, which picks the export class from the
 * container's message type and fills it from the raw payload bytes.
 */
namespace ATC4DCS_DCSdataReceiver
{
    using System;

    public partial class DCSdataReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The property is typed as the base class, so a text message arrives as a
        /// DCSdataExportTextMessage and needs a cast to reach its own members.
        /// </summary>
        public DCSdataExport DCSdataSent
        {
            get;
            set;
        }

        public DCSdataReceivedEventArgs(DCSdataExport dcsDataSent) : base()
        {
            this.DCSdataSent = dcsDataSent;
        }

        /// <summary>
        /// Fills DCSdataSent for the message types decoded here; any other type leaves it null, so the
        /// container still reaches the handlers through Data.
        /// </summary>
        private void Decode(DCSexportDataContainer container)
        {
            switch(container.MessageType)
            { 
                // The four control messages decode into the plain base class rather than a
                // subclass.
                case DCSexportDataType.Control_CONNECT:
                    this.DCSdataSent = new DCSdataExport();
                    this.DCSdataSent.deserialize(container.Payload);
                    break;
                case DCSexportDataType.Control_DISCONNECT:
                    this.DCSdataSent = new DCSdataExport();
                    this.DCSdataSent.deserialize(container.Payload);
                    break;
                case DCSexportDataType.Control_PLAYERSTART:
                    this.DCSdataSent = new DCSdataExport();
                    this.DCSdataSent.deserialize(container.Payload);
                    break;
                case DCSexportDataType.Control_PLAYERSTOP:
                    this.DCSdataSent = new DCSdataExport();
                    this.DCSdataSent.deserialize(container.Payload);
                    break;

                // These four types build their own subclass and fill it, and only then store it,
                // so DCSdataSent changes only after deserialize returns.
                case DCSexportDataType.TextMessage:
                    
                    DCSdataExportTextMessage text = new();
                    text.deserialize(container.Payload);
                    this.DCSdataSent = text;
                    break;
                case DCSexportDataType.IFF_MODE_S:
                    
                    DCSdataExport_IFF_ModeS modeS = new();
                    modeS.deserialize(container.Payload);
                    this.DCSdataSent = modeS;
                    break;
                case DCSexportDataType.COCKPIT_CONTROLS:
                    
                    DCSdataExportCockpitControls controls = new();
                    controls.deserialize(container.Payload);
                    this.DCSdataSent = controls;
                    break;
                case DCSexportDataType.RADIO_SETTINGS:
                    
                    DCSdataExportRadioSettings radioSettings = new();
                    radioSettings.deserialize(container.Payload);
                    this.DCSdataSent = radioSettings;
                    break;

                // IFF_MODE_A, IFF_MODE_C and the control, hook, mission and engine types all fall
                // here and leave DCSdataSent unchanged.
                default:
                    break;
            }
        }
    }
}
