/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace TelleRen.RealtimeProtection.Views;

public partial class RealtimeProtectionSettingsButtonView: UserControl
{
    public RealtimeProtectionSettingsButtonView()
    {
        InitializeComponent();
    }
}
