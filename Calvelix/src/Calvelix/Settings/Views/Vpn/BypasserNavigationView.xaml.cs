/*
 * WPF user control code-behind, completed by a XAML-generated partial class.
 */
using System.Windows.Controls;

namespace Calvelix.Settings.Views.Vpn;

public partial class BypasserNavigationView : UserControl
{
    public BypasserNavigationView()
    {
        // Loads and builds the elements declared in the XAML markup.
        InitializeComponent();
    }
}
