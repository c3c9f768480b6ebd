/*
 * Code-behind for the antivirus status details view; the constructor only loads its XAML markup.
 */
namespace TelleRen.Scan.Views;

public partial class AntivirusStatusDetailsView
{
    public AntivirusStatusDetailsView()
    {
        InitializeComponent();
    }
}
