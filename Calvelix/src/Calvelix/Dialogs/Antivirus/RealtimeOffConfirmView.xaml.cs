/*
 * Empty code-behind dialog for the real-time-off confirmation view model.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Antivirus;

public partial class RealtimeOffConfirmView : BaseDialog
{
    public RealtimeOffConfirmView()
	{
    }
}
