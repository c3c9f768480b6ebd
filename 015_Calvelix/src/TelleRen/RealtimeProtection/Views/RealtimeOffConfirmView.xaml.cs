using Calvelix.Controls.DesignSystem.Dialogs;
using Calvelix.Controls.DesignSystem.Dialogs.Models;

namespace TelleRen.RealtimeProtection.Views;

public partial class RealtimeOffConfirmView : BaseDialog
{
    public RealtimeOffConfirmView()
    {
    }
}
