/*
 * Code-behind for the unblock-website dialog; it only loads its XAML layout.
 */
using Calvelix.Common.Notifications.Dialogs.Views;

namespace TelleRen.ProtectionHistory.Dialogs;

public partial class UnblockWebsiteDialogView : DialogBase
{
    public UnblockWebsiteDialogView()
    {
        InitializeComponent();
    }
}
