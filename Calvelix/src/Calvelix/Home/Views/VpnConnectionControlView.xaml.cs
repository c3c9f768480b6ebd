/*
 * Code-behind for the connection control view; its constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;

namespace Calvelix.Home.Views;

public partial class VpnConnectionControlView : UserControl
{
    public VpnConnectionControlView()
    {
        InitializeComponent();
    }
}
