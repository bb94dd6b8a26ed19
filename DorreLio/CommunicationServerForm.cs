using System.Windows.Forms;

namespace DorreLio
{
    /// <summary>
    /// Asks for the name, IP address and port of a communication server.
    /// </summary>
    public partial class CommunicationServerForm : Form
    {
        public CommunicationServerForm()
        {
            InitializeComponent();
        }

        public CommunicationServer CommunicationServer => new CommunicationServer() { Name = tbName.Text, IPAddress = tbIPAddress.Text, Port = tbPort.Text };
    }
}
