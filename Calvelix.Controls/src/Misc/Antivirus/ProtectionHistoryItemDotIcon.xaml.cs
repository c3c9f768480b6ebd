/*
 * Code-behind for a WPF user control that adds nothing beyond the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus
{
    /// <summary>
    /// Interaction logic for ProtectionHistoryItemDotIcon.xaml
    /// </summary>
    public partial class ProtectionHistoryItemDotIcon : UserControl
    {
        public ProtectionHistoryItemDotIcon()
        {
            // Builds the element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
