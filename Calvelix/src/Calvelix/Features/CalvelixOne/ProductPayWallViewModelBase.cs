/*
 * Base class for paywall screens with one command that opens the subscription order link. Each
 * subclass supplies the browser message source, so the published ShowBrowserMessage records which
 * screen asked for it.
 */
using Calvelix.Application;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Commands;
using Calvelix.Domain.Analytics;

namespace Calvelix.Features.CalvelixOne;

public abstract class ProductPaywallViewModelBase : AppScreen
{
    protected ProductPaywallViewModelBase(IEventAggregator eventAggregator, IAnalyticsController analyticsController) : base(eventAggregator, analyticsController)
    {
        // AllowConcurrentExecutions lets the command run again while an earlier open is still
        // waiting for its message to publish.
        OpenOrderLinkCommand = new AsyncRelayPipelineCommand(OpenOrderLink, AsyncRelayCommandOptions.AllowConcurrentExecutions);
    }

    public IAsyncRelayPipelineCommand OpenOrderLinkCommand { get; }

    protected abstract BrowserMessageSource GetBrowserMessageSource();

    private async Task OpenOrderLink()
    {
        var browserMessageSource = GetBrowserMessageSource();
        var orderBrowserMessage = new ShowBrowserMessage(LinkType.OrderSubscription, source: browserMessageSource);
        await PublishMessageSilently(orderBrowserMessage);
    }
}
