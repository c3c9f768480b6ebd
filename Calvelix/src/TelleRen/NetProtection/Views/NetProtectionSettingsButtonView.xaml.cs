/*
 * Code-behind for a WPF user control whose constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;

#nullable enable
namespace TelleRen.NetProtection.Views
{
    public partial class NetProtectionSettingsButtonView : UserControl
    {
        public NetProtectionSettingsButtonView() => this.InitializeComponent();
    }
}
