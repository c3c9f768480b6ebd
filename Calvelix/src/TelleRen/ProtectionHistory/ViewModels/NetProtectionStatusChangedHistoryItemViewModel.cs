/*
 * Builds one list row for a web-protection on/off history entry. The title comes from the recorded
 * status, and the description is the local entry time as invariant-culture text. When antivirus
 * options allow clicks, the row also gets an action that opens the web-protection details screen
 * as a modal. All values are set once in the constructor.
 */
using Caliburn.Micro;
using TelleRen.Common.Options;
using TelleRen.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;
using Calvelix.Routing.Models;
using Calvelix.Common.Routing.Services;

namespace TelleRen.ProtectionHistory.ViewModels;

public class NetProtectionStatusChangedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public NetProtectionStatusChangedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions,
        NetProtectionStatusChangedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        // FormatTitle runs first, so a status other than On or Off throws here and the row is
        // never built.
        Title = FormatTitle(item);
        Description = item.Time.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
        // The lambda built by OpenDetails reads _appNavigator only when it runs, so setting the
        // field on the next line is still in time.
        ClickAction = antivirusOptions.AreHistoryItemsClickable ? OpenDetails(item) : null;
        _appNavigator = appNavigator;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }

    private Func<Task> OpenDetails(NetProtectionStatusChangedHistoryItem item)
    {
        return async () =>
        {
            // The history item itself is the route argument, so the details screen receives the
            // whole NetProtectionStatusChangedHistoryItem rather than a separate model.
            await _appNavigator.OpenScreen<NetProtectionStatusChangedHistoryItemDetailsViewModel>(RouterType.Modal, item);
        };
    }

    private ITranslation FormatTitle(NetProtectionStatusChangedHistoryItem item)
    {
        // On maps to the turned-on title and Off to the turned-off title. Any other value throws
        // the exception that EnumExtensions.InvalidEnumException returns.
        return item.Status switch
        {
            NetProtectionStatus.On => GetTranslation("Antivirus_ProtectionHistory_WebProtectionTurnedOn_Title"),
            NetProtectionStatus.Off or NetProtectionStatus.Off => GetTranslation("Antivirus_ProtectionHistory_WebProtectionTurnedOff_Title"),
            _ => throw EnumExtensions.InvalidEnumException(item.Status),
        };
    }
}
