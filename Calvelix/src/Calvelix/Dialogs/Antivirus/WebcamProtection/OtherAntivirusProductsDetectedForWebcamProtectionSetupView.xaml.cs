/*
 * Code-behind for the webcam protection setup's other-antivirus dialog view, holding only an empty
 * constructor.
 */
namespace Calvelix.Dialogs.Antivirus.WebcamProtection;

/// <summary>
/// Interaction logic for OtherAntivirusProductsDetectedForWebcamProtectionSetupView.xaml
/// </summary>
public partial class OtherAntivirusProductsDetectedForWebcamProtectionSetupView
{
    public OtherAntivirusProductsDetectedForWebcamProtectionSetupView()
    {
    }
}
