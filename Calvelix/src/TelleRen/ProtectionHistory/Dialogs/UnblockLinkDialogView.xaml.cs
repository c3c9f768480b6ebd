/*
 * Code-behind for the unblock-link dialog: a DialogBase whose constructor only loads its
 * markup-defined layout.
 */
using Calvelix.Common.Notifications.Dialogs.Views;
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.ProtectionHistory.Dialogs
{
    public partial class UnblockLinkDialogView : DialogBase
    {
        public UnblockLinkDialogView()
        {
            InitializeComponent();
        }
    }
}
