using System.Windows.Controls;

namespace Calvelix.Controls.Buttons
{
    /// <summary>
    /// Interaction logic for CopyToClipboardButton.xaml
    /// </summary>
    public partial class CopyToClipboardButton : Button
    {
        /// <summary>
        /// The copy behavior and look are declared in the markup, so no members are added here.
        /// </summary>
        public CopyToClipboardButton()
        {
            InitializeComponent();
        }
    }
}
