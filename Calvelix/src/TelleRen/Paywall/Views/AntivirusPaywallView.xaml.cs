/*
 * WPF user control code-behind; its constructor only builds the control from XAML markup.
 */
using System.Windows.Controls;

#nullable enable
namespace TelleRen.Paywall.Views
{
    public partial class AntivirusPaywallView : UserControl
    {
        public AntivirusPaywallView() => this.InitializeComponent();
    }
}
