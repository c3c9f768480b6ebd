/*
 * Screen view model that keeps an alt-number flag and publishes browser messages to create an
 * alternative ID or order an alternative number, recording analytics only for the first.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;

namespace Calvelix.AlternativeID.ViewModels;

public class UpSellAltIdViewModel : AppScreen
{
    private bool _isAltNumberEnabled;

    public UpSellAltIdViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, bool isAltNumberEnabled)
        : base(eventAggregator, analyticsController)
    {
        IsAltNumberEnabled = isAltNumberEnabled;
    }

    public bool IsAltNumberEnabled
    {
        get => _isAltNumberEnabled;
        set => Set(ref _isAltNumberEnabled, value);
    }

    public async Task OpenBrowserToCreateAlternativeId()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.CreateAlternativeId, false, true, false, "", BrowserMessageSource.Undefined));
        // Analytics is recorded only after the browser message has been published; its task is
        // handed to Forget instead of being awaited.
        AnalyticsController.TriggerButtonClickEvent("altid", "begin_alt_id_creation_in_web")
            .Forget();
    }

    public async Task OpenBrowserToOrderAltNumber()
    {
        // Unlike the ID path, no analytics event is sent here, and the message carries the
        // AlternativeNumber source.
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.OrderAltNumber, false, true, false, "", BrowserMessageSource.AlternativeNumber));
    }

    internal override async Task InitializeAsync()
    {
        await base.InitializeAsync();
    }
}
