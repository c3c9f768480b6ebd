/*
 * Code-behind for the other-antivirus view; its constructor only loads its XAML.
 */
namespace TelleRen.Setup.Views;

public partial class OtherAntivirusView
{
    public OtherAntivirusView()
    {
        InitializeComponent();
    }
}
