/*
 * Code-behind for a XAML view whose constructor loads its markup-defined content through
 * InitializeComponent.
 */
namespace TelleRen.ProtectionStatus.Views;

/// <summary>
///     ProtectionStatusesView
/// </summary>
public partial class ProtectionStatusesView
{
    public ProtectionStatusesView()
    {
        InitializeComponent();
    }
}
