/*
 * Partial code-behind whose constructor just builds the view declared in XAML.
 */
#nullable enable
namespace TelleRen.Settings.Views;

public partial class RealtimeProtectionSettingsView
{
    public RealtimeProtectionSettingsView()
    {
        InitializeComponent();
    }
}
