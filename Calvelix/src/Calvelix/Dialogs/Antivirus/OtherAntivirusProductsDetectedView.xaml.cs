namespace Calvelix.Dialogs.Antivirus;

/// <summary>
/// Interaction logic for OtherAntivirusProductsDetectedView.xaml
/// </summary>
public partial class OtherAntivirusProductsDetectedView
{
    public OtherAntivirusProductsDetectedView()
    {
    }
}
