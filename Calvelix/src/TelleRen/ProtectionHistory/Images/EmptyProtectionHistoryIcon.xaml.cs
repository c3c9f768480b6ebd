/*
 * WPF user control whose constructor only loads the visuals declared in its XAML.
 */
using System.Windows.Controls;

#nullable enable
namespace TelleRen.ProtectionHistory.Images
{
    public partial class EmptyProtectionHistoryIcon : UserControl
    {
        public EmptyProtectionHistoryIcon() => this.InitializeComponent();
    }
}
