/*
 * Keeps an in-memory flag for whether status notifications are enabled. It loads the stored legacy
 * setting when the app starts, then follows each notifications-status change message. IsEnabled is
 * false until one of these arrives.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Settings.Observers;

public class StatusNotificationsObserver :
    IStatusNotificationsObserver,
    IHandle<NotificationsStatusChanged>,
    IHandle<AppStarting>
{
    private readonly SettingsStorage _settingsStorage;

    public StatusNotificationsObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public bool IsEnabled { get; private set; }

    public Task HandleAsync(NotificationsStatusChanged message, CancellationToken cancellationToken)
    {
        // Takes the message value as is and does not store it; storage is read only at startup.
        IsEnabled = message.IsOn;

        return Task.CompletedTask;
    }

    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        IsEnabled = await _settingsStorage.GetIsStatusNotificationsEnabledLegacy();
    }
}
