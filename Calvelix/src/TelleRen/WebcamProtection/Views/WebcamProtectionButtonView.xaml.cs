/*
 * Code-behind that only loads the XAML for the webcam protection button.
 */
using System.Windows.Controls;

namespace TelleRen.WebcamProtection.Views;

public partial class WebcamProtectionButtonView : Button
{
    public WebcamProtectionButtonView()
    {
        InitializeComponent();
    }
}
