/*
 * Code-behind for a BaseDialog whose content comes entirely from its XAML markup.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.DedicatedIp;

public partial class DedicatedIpRemovalDialogView : BaseDialog
{
    public DedicatedIpRemovalDialogView()
    {
        InitializeComponent();
    }
}
