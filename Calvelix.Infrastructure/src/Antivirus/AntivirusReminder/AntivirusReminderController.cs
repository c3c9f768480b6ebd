/*
 * Wraps the antivirus API's reminder calls and copies each result into local settings storage.
 * Each call gets its own 15-second cancellation source. Get fetches and maps the server reminder,
 * saves it, and only then hides a reminder dated before today from the caller. Update addresses
 * the server reminder by the locally stored id, and Delete calls the server and then clears
 * storage. Exceptions from the client or from storage are not caught here and reach the caller.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Models;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.Antivirus.AntivirusReminder;

public class AntivirusReminderController : IAntivirusReminderController
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IAntivirusClient _antivirusClient;
    private readonly SettingsStorage _settingsStorage;

    public AntivirusReminderController(IAntivirusClient antivirusClient, SettingsStorage settingsStorage)
    {
        _antivirusClient = antivirusClient;
        _settingsStorage = settingsStorage;
    }
 
    public async Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> GetAntivirusReminder()
    {
        using CancellationTokenSource cancellationTokenSource = CreateCancellationTokenSource();
        Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> reminder = Map(await _antivirusClient.GetAntivirusReminder(cancellationTokenSource.Token));
        // The reminder is saved before the date check, so a past reminder is still written to
        // storage even though None is returned.
        await SaveAntivirusReminder(reminder);
        return ValidateAntivirusReminderDate(reminder);
    }

    public async Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> UpdateAntivirusReminder(DateTime reminderDateTime)
    {
        using CancellationTokenSource cancellationTokenSource = CreateCancellationTokenSource();
        // The server reminder is addressed by the id of the reminder stored locally.
        var storedReminder = await _settingsStorage.GetAntivirusReminder();
        // With no stored reminder, Guid.Empty is sent as the id.
        var reminderId = storedReminder.HasValue ? storedReminder.Value.Id : Guid.Empty;
        Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> reminder = Map(await _antivirusClient.UpdateAntivirusReminder(
            reminderId, reminderDateTime, cancellationTokenSource.Token));
        // Unlike GetAntivirusReminder, the result is saved and returned without the past-date
        // check.
        await SaveAntivirusReminder(reminder);
        return reminder;
    }

    public async Task<Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>> DeleteAntivirusReminder()
    {
        using CancellationTokenSource cancellationTokenSource = CreateCancellationTokenSource();
        await _antivirusClient.DeleteAntivirusReminder(cancellationTokenSource.Token);
        // Storage is cleared only after the server delete returns; if that call throws, the stored
        // reminder stays.
        await SaveAntivirusReminder(Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>.None);
        return Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>.None;
    }

    /// <summary>
    /// None is saved as null, which is how the stored reminder gets cleared.
    /// </summary>
    private async Task SaveAntivirusReminder(Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> updatedAntivirusReminder) =>
            await _settingsStorage
                .SaveAntivirusReminder(updatedAntivirusReminder.HasValue ? updatedAntivirusReminder.Value : null);

    /// <summary>
    /// Compares against DateTime.Today, which is local midnight, so a reminder for any time today
    /// is kept while one dated yesterday gives None.
    /// </summary>
    private static Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> ValidateAntivirusReminderDate
        (Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> antivirusReminder) => 
        !antivirusReminder.HasValue 
            ? Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>.None 
            : antivirusReminder.Value.ReminderDate < DateTime.Today
                ? Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>.None
                : antivirusReminder;

    /// <summary>
    /// A server reminder with no date maps to None, the same as no reminder at all, so storage is
    /// cleared in that case too.
    /// </summary>
    private static Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder> Map(Option<API.Models.AntivirusReminder> antivirusReminder) =>
        antivirusReminder is { HasValue: true, Value.ReminderDate: not null } 
            ? new Domain.Antivirus.AntivirusReminder.AntivirusReminder(antivirusReminder.Value.Id, (DateTime)antivirusReminder.Value.ReminderDate) 
            : Option<Domain.Antivirus.AntivirusReminder.AntivirusReminder>.None;

    private static CancellationTokenSource CreateCancellationTokenSource() => new(TimeSpan.FromSeconds(15));
}
