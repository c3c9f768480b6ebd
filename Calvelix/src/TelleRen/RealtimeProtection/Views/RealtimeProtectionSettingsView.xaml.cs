/*
 * Code-behind for the realtime protection settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace TelleRen.RealtimeProtection.Views;

public partial class RealtimeProtectionSettingsView : UserControl
{
    public RealtimeProtectionSettingsView()
    {
        InitializeComponent();
    }
}
