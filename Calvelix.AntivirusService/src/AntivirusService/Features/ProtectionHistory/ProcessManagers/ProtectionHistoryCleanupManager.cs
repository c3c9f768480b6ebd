/*
 * Clears protection history through the mediator in three situations. On service start it sends
 * the old-item cleanup and then the excess-item cleanup, in that order. On each cleanup-interval
 * event it sends only the old-item cleanup. A reactive stream over item-added events runs the
 * excess cleanup once enough items have been added. The constructor subscribes the handlers and
 * starts the stream, and Dispose stops only that stream.
 */
using System.Reactive.Linq;
using MediatR;
using Calvelix.AntivirusService.Features.ProtectionHistory.Commands;
using Calvelix.AntivirusService.Features.ProtectionHistory.Events;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;
using Calvelix.Messaging.Reactive;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers
{
	public class ProtectionHistoryCleanupManager : IDisposable, IHandle<ServiceStarted>,
		IHandle<ProtectionHistoryCleanupIntervalPassed>
	{
		private readonly IMediator _mediator;

		private readonly IEventAggregator _eventAggregator;

		private readonly ProtectionHistoryOptions _options;

		private IDisposable _eventStream;

		public ProtectionHistoryCleanupManager(IEventAggregator eventAggregator, IMediator mediator,
			ProtectionHistoryOptions options)
		{
			_eventAggregator = eventAggregator;
			_mediator = mediator;
			_options = options;

			// Registers this instance so the aggregator can deliver both HandleAsync overloads.
			_eventAggregator.Subscribe(this);

			SetupEventObserving();
		}

		public void Dispose()
		{
			_eventStream?.Dispose();
		}

		public async Task HandleAsync(ProtectionHistoryCleanupIntervalPassed message, CancellationToken cancellationToken)
		{
			await _mediator.Send(new ClearOldProtectionHistoryItemsCommand());
		}

		public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
		{
			await _mediator.Send(new ClearOldProtectionHistoryItemsCommand());
			await _mediator.Send(new ClearExcessProtectionHistoryItemsCommand());
		}

		private void SetupEventObserving()
		{
			// Scan keeps one running state across all item-added events, and Where passes on only
			// the states that cross the limit, so excess cleanup runs once per crossing rather
			// than once per event.
			_eventStream = _eventAggregator.Observe<ProtectionHistoryItemsAdded>()
				.Scan(new ItemCountState(0, false), AccumulateItemCount)
				.Where(state => state.ShouldTrigger)
				.SubscribeSafeAsync(
					async _ => { await _mediator.Send(new ClearExcessProtectionHistoryItemsCommand()); });
		}

		private ItemCountState AccumulateItemCount(ItemCountState currentState, ProtectionHistoryItemsAdded message)
		{
			// For example, with a limit of 100, a count of 90 and a batch of 15 items, the new
			// count is 105, which is not below 100, so a triggering state is returned.
			var newCount = currentState.Count + message.Items.Count;

			if (newCount < _options.EventItemCountLimit)
			{
				return new ItemCountState(newCount, false);
			}

			// The count restarts at zero after a trigger, so items past the limit in the
			// triggering batch are not carried into the next count.
			return new ItemCountState(0, true);
		}

		private record ItemCountState(int Count, bool ShouldTrigger);
	}
}
