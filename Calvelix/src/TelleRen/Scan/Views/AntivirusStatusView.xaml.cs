/*
 * Code-behind for the antivirus status view; the constructor only loads its XAML markup.
 */
namespace TelleRen.Scan.Views;

public partial class AntivirusStatusView
{
    public AntivirusStatusView()
    {
        InitializeComponent();
    }
}
