/*
 * Code-behind for a WPF user control whose constructor is empty.
 */
using System.Windows.Controls;

namespace Calvelix.VPN.Home.ViewModels;

public partial class VpnConductorView : UserControl
{
    public VpnConductorView()
    {
    }
}
