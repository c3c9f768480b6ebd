/*
 * Code-behind for an error dialog built on BaseDialog; its constructor loads the XAML-declared
 * content.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Application.BackgroundService.Views;

public partial class BackgroundServiceErrorDialogView : BaseDialog
{
    public BackgroundServiceErrorDialogView()
    {
        InitializeComponent();
    }
}
