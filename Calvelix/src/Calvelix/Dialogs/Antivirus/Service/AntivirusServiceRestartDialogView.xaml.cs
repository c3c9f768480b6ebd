using Caliburn.Micro;
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Antivirus.Service;

public partial class AntivirusServiceRestartDialogView : BaseDialog
{
    
}
