using Caliburn.Micro;
using Calvelix.Animation;
using Calvelix.Controls.DesignSystem.Dialogs;
using Calvelix.Controls.DesignSystem.Models;
using Calvelix.FeatureStatus.ViewModels.Features;
using Calvelix.Controls.DesignSystem.Colors;
using OverlayDialogType = Calvelix.Controls.DesignSystem.Dialogs.OverlayDialogType;

namespace Calvelix.Dialogs.Antivirus.Service;

public partial class AntivirusServiceRestartDialogView : BaseDialog
{
    
}
