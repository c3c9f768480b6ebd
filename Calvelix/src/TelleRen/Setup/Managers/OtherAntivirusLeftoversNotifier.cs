/*
 * Shows a one-time dialog about leftovers of other antivirus products when the user enters the
 * main antivirus router. Three handlers share state. Availability events keep an in-memory flag,
 * and successful setups store their finish time. The router handler needs the flag to be true,
 * needs no earlier notification, and needs the configured delay since the stored finish time to
 * have passed. It also needs at least one leftover product. If all holds, it shows a dialog
 * listing those products, with a button that publishes a browser message for a help link. The
 * notified flag is saved only after the dialog call returns.
 */
using System.Globalization;
using Caliburn.Micro;
using NLog;
using TelleRen.Setup.Options;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Dialogs;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Settings;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;
using Calvelix.Utilities.Timing;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace TelleRen.Setup.Managers;

public class OtherAntivirusLeftoversNotifier : IHandle<AntivirusServiceAvailabilityChanged>, IHandle<ActiveRouterChanged>, IHandle<AntivirusSetupFinished>
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly OtherAntivirusLeftoversRemainderOptions _options;
    private readonly ITimeProvider _timeProvider;
    private readonly IAntivirusProductsProvider _antivirusProductsProvider;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly SettingsStorage _settingsStorage;

    /// <summary>
    /// Starts false, so no notification can happen until an availability event has reported the
    /// service as available.
    /// </summary>
    private bool _isAntivirusAvailable;

    public OtherAntivirusLeftoversNotifier(
        OtherAntivirusLeftoversRemainderOptions options,
        ITimeProvider timeProvider,
        IAntivirusProductsProvider antivirusProductsProvider,
        ILegacyDialogManager dialogManager,
        IEventAggregator eventAggregator,
        SettingsStorage settingsStorage)
    {
        _options = options;
        _timeProvider = timeProvider;
        _antivirusProductsProvider = antivirusProductsProvider;
        _dialogManager = dialogManager;
        _eventAggregator = eventAggregator;
        _settingsStorage = settingsStorage;
    }

    public Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        _isAntivirusAvailable = message.IsAvailable;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        if (!message.WasSuccess)
            return;

        // Only successful setups store a finish time, which starts the waiting period checked by
        // NotificationTimePassedSinceSetup.
        await _settingsStorage.SaveAntivirusSetupFinishedAtTime(_timeProvider.NowUtc());
    }

    public async Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        // Both conditions are cheap in-memory checks, so they run before any settings lookups.
        if (message.RouterType != RouterType.AntivirusMain || !_isAntivirusAvailable)
            return;

        if (await WasAlreadyNotified())
            return;

        if (!await NotificationTimePassedSinceSetup())
        {
            Logger.Info("Notification time not passed yet.");
            return;
        }

        // Leftovers are looked up only after the setting and time checks pass.
        var productLeftovers = _antivirusProductsProvider.GetLeftoverAntivirusProducts();
        if (productLeftovers.Count == 0)
        {
            Logger.Info("No leftovers remaining.");
            return;
        }

        Logger.Info("Notifying about remaining leftovers.");
        // The flag is saved after notifying, so if showing the dialog throws, the notification can
        // be attempted again on a later router change.
        await NotifyLeftoversRemaining(productLeftovers);
        await SaveWasNotified();
    }

    private Task<bool> WasAlreadyNotified()
        => _settingsStorage.GetWasNotifiedAboutRemainingAntivirusProductLeftovers();

    private async Task<bool> NotificationTimePassedSinceSetup()
    {
        var setupFinishedAtTime = await _settingsStorage.GetAntivirusSetupFinishedAtTime();
        // Without a stored finish time, such as before any successful setup, the delay never
        // counts as passed.
        if (setupFinishedAtTime == null)
            return false;

        var notificationTime = _timeProvider.NowUtc() - setupFinishedAtTime;
        // The comparison is strict. With a 24-hour option, a setup 25 hours ago passes, while
        // exactly 24 hours does not.
        return notificationTime > _options.TimeToNotifyAfterSetup;
    }

    private async Task SaveWasNotified()
    {
        await _settingsStorage.SaveWasNotifiedAboutRemainingAntivirusProductLeftovers(true);
    }
    
    private async Task NotifyLeftoversRemaining(IEnumerable<AntivirusProduct> productLeftovers)
    {
        // Product names are joined with a comma and space, for example two products give "A, B" in
        // the formatted description.
        var productNames = string.Join(", ", productLeftovers.Select(a => a.Name));
        var description = string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_RemainingAntivirusProductLeftoversDialog_Description, productNames);
 
        await _dialogManager.Show(
            DialogTemplate.DialogIconType.Info,
            Texts.Antivirus_RemainingAntivirusProductLeftoversDialog_Message,
            description,
            primaryActionText: Texts.Antivirus_RemainingAntivirusProductLeftoversDialog_PrimaryButtonText,
            primaryAction: ShowHowToFixPage
            );
    }

    private async void ShowHowToFixPage()
    {
        await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.DeleteOtherAntivirusLeftovers));
    }
}
