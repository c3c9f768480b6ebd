/*
 * Code-behind for a BaseDialog subclass; its constructor only loads the XAML layout.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Features.SplitTunneling.Views;

public partial class SplitTunnelingWebsiteDialogView : BaseDialog
{
    public SplitTunnelingWebsiteDialogView()
    {
        // Controls declared in XAML exist only after this call.
        InitializeComponent();
    }
}
