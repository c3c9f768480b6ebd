/*
 * Base for managers that record protection history events. Subclasses call PersistHistoryItem,
 * which does not write to storage directly. It queues a pending item in the shared buffer, stamped
 * with the provider's current UTC time. Both overloads log and swallow any exception, and they
 * return an already completed task on success and on failure.
 */
using NLog;
using Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.ProcessManagers
{
	public abstract class ProtectionHistoryPersistenceManagerBase
	{
		private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

		private readonly IProtectionHistoryItemBuffer _protectionHistoryItemBuffer;
		private readonly ITimeProvider _timeProvider;

		protected ProtectionHistoryPersistenceManagerBase(IEventAggregator eventAggregator, 
			IProtectionHistoryItemBuffer protectionHistoryItemBuffer,
			ITimeProvider timeProvider)
		{
			_protectionHistoryItemBuffer = protectionHistoryItemBuffer;
			_timeProvider = timeProvider;
			
			// Subscribes this in the base constructor, which registers the derived instance and
			// its IHandle implementations before the derived constructor body runs.
			eventAggregator.Subscribe(this);
		}

		protected Task PersistHistoryItem(ProtectionHistoryItemType type)
		{
			try
			{
				_logger.Info("Persisting protection history: {Type}", type);

				_protectionHistoryItemBuffer.Add(new ProtectionHistoryPendingItem()
				{
					Type = type,
					Details = null,
					Time = _timeProvider.NowUtc()
				});

				return Task.CompletedTask;
			}
			catch (Exception exception)
			{
				// The error is not rethrown, so the calling handler continues as if the item were
				// queued.
				_logger.Error(exception, "Error persisting protection history: {Type}", type);
			}

			return Task.CompletedTask;
		}

		protected Task PersistHistoryItem(ProtectionHistoryItemType type, ProtectionHistoryItemDetails details)
		{
			try
			{
				_logger.Info("Persisting protection history: {Type}", type);

				_protectionHistoryItemBuffer.Add(new ProtectionHistoryPendingItem()
				{
					Type = type,
					Details = details,
					Time = _timeProvider.NowUtc()
				});

				return Task.CompletedTask;
			}
			catch (Exception exception)
			{
				_logger.Error(exception, "Error persisting protection history: {Type}", type);
			}

			return Task.CompletedTask;
		}
	}
}
