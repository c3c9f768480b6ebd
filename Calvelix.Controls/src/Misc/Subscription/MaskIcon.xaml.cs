using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Subscription
{
    /// <summary>
    /// Interaction logic for MaskIcon.xaml.
    /// </summary>
    public partial class MaskIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the XAML artwork; removing it leaves a blank control.
        /// </summary>
        public MaskIcon()
        {
            // Must stay, since the vector shapes exist only after this call.
            InitializeComponent();
        }
    }
}
