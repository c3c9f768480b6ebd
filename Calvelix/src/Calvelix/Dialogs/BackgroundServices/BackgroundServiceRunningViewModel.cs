/*
 * Backs a notice that a background service is running, with an optional primary action and a
 * checkbox to turn the warning off. The primary action, if there is one, runs before the dialog
 * closes. On deactivation the opt-out is saved when the box is checked. Dialog identity is decided
 * by type.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Dialogs;

namespace Calvelix.Dialogs.BackgroundServices;
public class BackgroundServiceRunningViewModel : DialogViewModel
{
    private readonly IDialogSettingsRepository _dialogSettingsRepository;
    private readonly System.Action? _primaryAction;

    private bool _isDisableNotificationChecked;

    public BackgroundServiceRunningViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IDialogSettingsRepository dialogSettingsRepository, System.Action? primaryAction) : base(eventAggregator, analyticsController)
    {
        _dialogSettingsRepository = dialogSettingsRepository;
        _primaryAction = primaryAction;
    }

    public bool IsDisableNotificationChecked
    {
        get => _isDisableNotificationChecked;
        set => Set(ref _isDisableNotificationChecked, value);
    }

    public async Task InvokePrimaryActionAndClose()
    {
        _primaryAction?.Invoke();
        await TryCloseAsync();
    }

    internal override async Task DeactivateAsync(bool close)
    {
        await base.DeactivateAsync(close);
        // This is checked after the base deactivation, on every deactivation including close.
        // Leaving the box unchecked never clears an opt-out that was saved earlier.
        if (IsDisableNotificationChecked)
        {
            await _dialogSettingsRepository.SaveIsBackgroundServiceWarningDisabled();
        }
    }

    protected override bool EqualsDialog(object obj)
    {
        // Any instance of exactly this type counts as the same dialog; subclasses do not.
        return obj.GetType() == typeof(BackgroundServiceRunningViewModel);
    }

    protected override int GetDialogHashCode()
    {
        return typeof(BackgroundServiceRunningViewModel).GetHashCode();
    }
}
