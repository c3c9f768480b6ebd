/*
 * Code-behind for a details view whose constructor only loads its XAML-defined layout.
 */
namespace TelleRen.ProtectionHistory.Views;

public partial class WebcamProtectionStatusChangedHistoryItemDetailsView
{
    public WebcamProtectionStatusChangedHistoryItemDetailsView()
    {
        InitializeComponent();
    }
}
