/*
 * Code-behind for the web protection settings view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.NetProtection.Views;

public partial class NetProtectionSettingsView : UserControl
{
    public NetProtectionSettingsView()
    {
        InitializeComponent();
    }
}
