/*
 * Event payload that hands one received RadioTransmissionContainer to handlers; the constructor
 * sets the container, and the Container property can replace it.
 */
using ATC4DCS_RadioTransmissions;
using System.Net.Sockets;

namespace ATC4DCS_Radio
{

    public class RadioTransmissionReceivedEventArgs : EventArgs
    {
        private RadioTransmissionContainer _container;

        private Socket _socket;

        public RadioTransmissionReceivedEventArgs(RadioTransmissionContainer container)
        {
            this._container = container;
        }

        public RadioTransmissionContainer Container { get => _container; set => _container = value; }


    }

}
