/*
 * Empty code-behind dialog for the VPN connection error view model.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Diagnostics.Views
{
    public partial class VpnConnectionErrorView: BaseDialog
    {
        public VpnConnectionErrorView()
        {
        }
    }
}
