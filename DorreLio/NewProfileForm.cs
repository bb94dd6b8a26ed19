using System.Windows.Forms;

namespace DorreLio
{
    /// <summary>
    /// Asks for the name of a new custom profile.
    /// </summary>
    public partial class NewProfileForm : Form
    {
        public NewProfileForm()
        {
            InitializeComponent();
        }

        public string ProfileName => tbProfileName.Text;
    }
}
