/*
 * Code-behind for the setup progress view; it only loads its XAML content.
 */
namespace TelleRen.Setup.Views;

public partial class AntivirusSetupProgressView
{
    public AntivirusSetupProgressView()
    {
        InitializeComponent();
    }
}
