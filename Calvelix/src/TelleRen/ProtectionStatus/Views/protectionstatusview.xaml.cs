/*
 * Code-behind for another XAML view; its constructor builds the markup-defined content via
 * InitializeComponent.
 */
namespace TelleRen.ProtectionStatus.Views;

/// <summary>
/// ProtectionStatusView
/// </summary>
public partial class ProtectionStatusView
{
    public ProtectionStatusView()
    {
        InitializeComponent();
    }
}
