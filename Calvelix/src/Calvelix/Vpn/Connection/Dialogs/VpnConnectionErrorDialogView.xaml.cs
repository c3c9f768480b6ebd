/*
 * Code-behind for the VPN connection error dialog; the constructor only loads the XAML layout.
 */
using Calvelix.Common.Notifications.Dialogs.Views;

namespace Calvelix.Vpn.Connection.Dialogs;

public partial class VpnConnectionErrorDialogView : DialogBase
{
	public VpnConnectionErrorDialogView()
	{
		InitializeComponent();
	}
}
