/*
 * Dialog view deriving from DialogBase; its constructor just loads the XAML.
 */
using Calvelix.Common.Notifications.Dialogs.Views;

namespace Calvelix.Features.Diagnostics.Dialogs;

public partial class SendDiagnosticsDialogView : DialogBase
{
    public SendDiagnosticsDialogView()
    {
        InitializeComponent();
    }
}
