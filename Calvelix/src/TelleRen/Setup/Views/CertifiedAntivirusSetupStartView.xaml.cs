/*
 * Code-behind for the certified antivirus setup start view; it only loads its XAML.
 */
namespace TelleRen.Setup.Views;

public partial class CertifiedAntivirusSetupStartView
{
    public CertifiedAntivirusSetupStartView()
    {
        InitializeComponent();
    }
}
