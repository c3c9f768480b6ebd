/*
 * Plain UserControl code-behind; the constructor only calls InitializeComponent to build the
 * XAML-defined view.
 */
using System.Windows.Controls;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn;

public partial class VpnConnectLaterView : UserControl
{
    public VpnConnectLaterView()
    {
        InitializeComponent();
    }
}
