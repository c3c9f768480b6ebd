/*
 * Code-behind that only loads the XAML for the webcam protection settings view.
 */
using System.Windows.Controls;

namespace TelleRen.WebcamProtection.Views;

public partial class WebcamProtectionSettingsView : UserControl
{
    public WebcamProtectionSettingsView()
    {
        InitializeComponent();
    }
}
