namespace ATC4DCS_DCSdataReceiver
{
    using System;

    public class DCSdataReceivedEventArgs : EventArgs
    {
        public DCSdataExport DCSdataSent
        {
            get;
            set;
        }

        public DCSdataReceivedEventArgs(DCSdataExport dcsDataSent) : base()
        {
            this.DCSdataSent = dcsDataSent;
        }

        public DCSdataReceivedEventArgs(DCSexportDataContainer container)
        {
            switch(container.MessageType)
            { 
                case DCSexportDataType.Control_CONNECT:
                    this.DCSdataSent = new DCSexportDataControl(container);
                    break;
                case DCSexportDataType.Control_DISCONNECT:
                    this.DCSdataSent = new DCSexportDataControl(container);
                    break;
                case DCSexportDataType.Control_PLAYERSTART:
                    this.DCSdataSent = new DCSexportDataControl(container);
                    break;
                case DCSexportDataType.Control_PLAYERSTOP:
                    this.DCSdataSent = new DCSexportDataControl(container);
                    break;

                case DCSexportDataType.TextMessage:
                    
                    this.DCSdataSent = new DCSexportDataText(container);
                    break;
                case DCSexportDataType.IFF_MODE_S:
                    
                    this.DCSdataSent = new DCSexportDataIFF_Mode_S(container);
                    break;
                case DCSexportDataType.COCKPIT_CONTROLS:
                    
                    this.DCSdataSent = new DCSexportDataCockpitControls(container);
                    break;
                case DCSexportDataType.RADIO_SETTINGS:
                    
                    this.DCSdataSent = new DCSexportDataRadioSettings(container);
                    break;

                default:
                    throw new NotImplementedException("Could not find a specific implementation for deserializing a ");
            }
        }
    }
}
