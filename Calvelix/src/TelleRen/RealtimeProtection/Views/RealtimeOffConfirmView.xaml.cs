/*
 * Code-behind for a dialog view built on the design system's base dialog.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace TelleRen.RealtimeProtection.Views;

public partial class RealtimeOffConfirmView : BaseDialog
{
    public RealtimeOffConfirmView()
    {
    }
}
