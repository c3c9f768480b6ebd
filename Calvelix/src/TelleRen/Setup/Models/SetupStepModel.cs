/*
 * Binds one antivirus setup step to the UI. The step and its translated name are fixed when the
 * model is constructed. Only the progress checkbox state changes afterwards, and each change
 * raises a property-change notification.
 */
using Caliburn.Micro;
using Calvelix.Controls.Misc.Antivirus.Setup;
using Calvelix.Application.Languages;
using Calvelix.Domain.Antivirus.Setup;

namespace TelleRen.Setup.Models;

public class SetupStepModel : PropertyChangedBase
{
    private ProgressCheckBoxState _state;
    private ITranslation _name;

    public SetupStepModel(AntivirusSetupStep step, ITranslation name)
    {
        Step = step;
        Name = name;
    }

    public AntivirusSetupStep Step { get; }
    public ITranslation Name
    {
        get => _name;
        private set => Set(ref _name, value);
    }
    public ProgressCheckBoxState State
    {
        get => _state;
        set => Set(ref _state, value);
    }
}
