using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusReminder.Messages;
using Calvelix.Domain;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Functional;

namespace Calvelix.AntivirusReminder.Observers;

/// <summary>
/// Knows the stored antivirus reminder: read at startup, then kept up to date.
/// </summary>
public class AntivirusReminderObserver : IAntivirusReminderObserver, IInitialization, IHandle<AntivirusReminderChanged>
{
    private readonly SettingsStorage _settingsStorage;

    public AntivirusReminderObserver(SettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    /// <summary>
    /// None until Initialize has read the stored value.
    /// </summary>
    public Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> AntivirusReminder { get; private set; } =
        Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>.None;

    public async Task Initialize()
    {
        AntivirusReminder = await _settingsStorage.GetAntivirusReminder();
    }

    public Task HandleAsync(AntivirusReminderChanged message, CancellationToken cancellationToken)
    {
        // The message's reminder replaces the held one as sent, with no new read from storage.
        AntivirusReminder = message.AntivirusReminder;
        return Task.CompletedTask;
    }
}
