/*
 * WPF user control; all its content comes from the paired XAML markup.
 */
using System.Windows.Controls;

namespace TelleRen.WebcamProtection.Icons;

public partial class WebcamProtectionIcon: UserControl
{
    public WebcamProtectionIcon()
    {
        InitializeComponent();
    }
}
