using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for Alert.xaml
    /// </summary>
    public partial class Alert : UserControl
    {
        /// <summary>
        /// The alert visuals come from the XAML, and no state is set from code.
        /// </summary>
        public Alert()
        {
            InitializeComponent();
        }
    }
}
