/*
 * Code-behind for the main VPN view; its constructor does nothing.
 */
using System.Windows.Controls;

namespace Calvelix.Home.Views;

public partial class MainVpnView : UserControl
{
    public MainVpnView()
    {
    }
}
