/*
 * Builds one list row for a real-time protection on/off history entry. The title comes from the
 * recorded status, and the description is the local entry time as invariant-culture text. When
 * antivirus options allow clicks, the row gets an action that opens the real-time protection
 * details screen as a modal, passing the history item along. Every value is fixed in the
 * constructor.
 */
using Caliburn.Micro;
using TelleRen.Common.Options;
using TelleRen.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Domain.Analytics;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Utilities;
using Calvelix.Routing.Models;
using Calvelix.Common.Routing.Services;

namespace TelleRen.ProtectionHistory.ViewModels;

public class RealtimeProtectionStatusChangedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public RealtimeProtectionStatusChangedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions, 
        RealtimeProtectionStatusChangedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        // FormatTitle runs first, so an unexpected status throws before any other property is set.
        Title = FormatTitle(item);
        // The text is invariant-culture, month first and 24-hour, e.g. "06/15/2009 13:45:30".
        Description = item.Time.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
        ClickAction = antivirusOptions.AreHistoryItemsClickable ? OpenDetails(item) : null;
        // Setting this after ClickAction still works: the lambda reads _appNavigator only when
        // clicked, and by then the constructor has finished.
        _appNavigator = appNavigator;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }

    private Func<Task> OpenDetails(RealtimeProtectionStatusChangedHistoryItem item)
    {
        return async () =>
        {
            // The whole history item is the route argument and reaches the details screen's
            // constructor.
            await _appNavigator.OpenScreen<RealtimeProtectionStatusChangedHistoryItemDetailsViewModel>(RouterType.Modal, item);
        };
    }

    private ITranslation FormatTitle(RealtimeProtectionStatusChangedHistoryItem item)
    {
        // On and Off each select their own translated title. Any other value throws the exception
        // returned by EnumExtensions.InvalidEnumException, so the row cannot be built for it.
        return item.Status switch
        {
            RealtimeProtectionStatus.On => GetTranslation("Antivirus_ProtectionHistory_RealtimeProtectionTurnedOn_Title"),
            RealtimeProtectionStatus.Off or RealtimeProtectionStatus.Off => GetTranslation("Antivirus_ProtectionHistory_RealtimeProtectionTurnedOff_Title"),
            _ => throw EnumExtensions.InvalidEnumException(item.Status),
        };
    }
}
