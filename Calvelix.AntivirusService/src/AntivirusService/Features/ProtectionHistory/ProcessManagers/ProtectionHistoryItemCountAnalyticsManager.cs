/*
 * Sends protection-history item-count analytics at most once per configured interval. The check
 * runs on service start and on each check-interval event. Both paths share
 * SendAnalyticsIfIntervalPassed, which reads the last send time from the analytics repository. It
 * compares that time against the configured interval using the time provider. After a send, it
 * stores the current UTC time as the new last send time.
 */
using MediatR;
using NLog;
using Calvelix.AntivirusService.Features.ProtectionHistory.Commands;
using Calvelix.AntivirusService.Features.ProtectionHistory.Events;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using TelleRen.Persistence.Contracts.Common;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers
{
	public class ProtectionHistoryItemCountAnalyticsManager : IHandle<ServiceStarted>,
		IHandle<ProtectionHistoryItemCountAnalyticsCheckIntervalPassed>
	{
		private readonly ITimeProvider _timeProvider;
		private readonly IAnalyticsDetailsRepository _analyticsDetailsRepository;
		private readonly IMediator _mediator;
		private readonly ProtectionHistoryAnalyticsOptions _protectionHistoryAnalyticsOptions;

		public ProtectionHistoryItemCountAnalyticsManager(IAnalyticsDetailsRepository analyticsDetailsRepository,
			IEventAggregator eventAggregator,
			ITimeProvider timeProvider,
			IMediator mediator,
			ProtectionHistoryAnalyticsOptions protectionHistoryAnalyticsOptions)
		{
			_analyticsDetailsRepository = analyticsDetailsRepository;
			_timeProvider = timeProvider;
			_protectionHistoryAnalyticsOptions = protectionHistoryAnalyticsOptions;
			_mediator = mediator;

			// Subscribes this instance so the aggregator delivers both HandleAsync overloads.
			eventAggregator.Subscribe(this);
		}

		public async Task HandleAsync(ProtectionHistoryItemCountAnalyticsCheckIntervalPassed message,
			CancellationToken cancellationToken)
		{
			await SendAnalyticsIfIntervalPassed();
		}

		public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
		{
			await SendAnalyticsIfIntervalPassed();
		}

		private async Task SendAnalyticsIfIntervalPassed()
		{
			var lastAnalyticsSentAt =
				await _analyticsDetailsRepository.GetProtectionHistoryItemCountSentAtDate();

			// Time.IsIntervalPassed decides from the stored time, the provider's clock and
			// ItemCountTrackingAnalyticsSendInterval. If it returns false, nothing is sent or
			// saved.
			if (!Time.IsIntervalPassed(_timeProvider, lastAnalyticsSentAt, _protectionHistoryAnalyticsOptions.ItemCountTrackingAnalyticsSendInterval))
			{
				return;
			}

			await _mediator.Send(new SendProtectionHistoryItemCountAnalyticsCommand());
			// The timestamp is saved only after the command's await completes. If Send throws, the
			// old time stays, and the next check tries again.
			await _analyticsDetailsRepository.SaveProtectionHistoryItemCountSentAtDate(_timeProvider.NowUtc());
		}
	}
}
