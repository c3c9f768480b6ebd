/*
 * Handles the command to sync web content blocker categories. It snapshots the stored categories
 * and runs the synchronizer. When the sync succeeds and the set of category ids has changed, it
 * publishes an event with the new categories mapped to contract models. Each model is marked
 * blocked when its id is among the blocked ids in the stored settings. Sync failures are logged
 * instead of thrown.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.DataSync;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.Service.Features.WebContentBlocker.Mappers;
using Calvelix.Utilities;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

namespace Calvelix.Service.Features.WebContentBlocker.Commands.Handlers
{
    public class WebContentBlockerSyncCommandsHandler : IRequestHandler<SyncWebContentBlockerCategoriesCommand>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IWebContentBlockerRepository _webContentBlockerRepository;
        private readonly IWebContentBlockerDataSynchronizer _webContentBlockerDataSynchronizer;
        private readonly IEventAggregator _eventAggregator;

        public WebContentBlockerSyncCommandsHandler(IWebContentBlockerRepository webContentBlockerRepository,
            IWebContentBlockerDataSynchronizer webContentBlockerDataSynchronizer,
            IEventAggregator eventAggregator)
        {
            _webContentBlockerRepository = webContentBlockerRepository;
            _webContentBlockerDataSynchronizer = webContentBlockerDataSynchronizer;
            _eventAggregator = eventAggregator;
        }

        public async Task Handle(SyncWebContentBlockerCategoriesCommand request, CancellationToken cancellationToken)
        {
            var settings = await _webContentBlockerRepository.GetWebContentBlockerSettings();
            // Read before syncing so the later comparison has the pre-sync state.
            var currentCategories = await _webContentBlockerRepository.GetWebContentBlockerCategories();

            await _webContentBlockerDataSynchronizer.SyncWebBlockerCategories()
                .OnSuccessAsync(async () =>
                {
                    var updatedCategories = await _webContentBlockerRepository.GetWebContentBlockerCategories();
                    // Only ids are compared, so a category that is merely renamed publishes no
                    // event.
                    if (AreCategoriesEqual(currentCategories, updatedCategories))
                    {
                        return;
                    }

                    await NotifyCategoriesUpdated(
                        updatedCategories.OrderBy(a => a.Slug).Select(a => a.MapToModel(settings?.BlockedWebCategoryIds?.Contains(a.Id) ?? false))
                            .ToList());
                })
                .OnFailureAsync(async errors => await LogError(errors, "Failed to refresh categories"));
        }

        private static bool AreCategoriesEqual(
            List<WebContentBlockerCategory> categoriesA,
            List<WebContentBlockerCategory> categoriesB)
        {
            // Set comparison ignores order and duplicates: [A, B] against [B, A, A] is equal,
            // while [A, B] against [A, B, C] is not.
            return new HashSet<Guid>(categoriesA.Select(p => p.Id)).SetEquals(categoriesB.Select(p => p.Id));
        }

        private async Task NotifyCategoriesUpdated(List<Calvelix.ServiceContracts.WebContentBlocker.Models.WebContentBlockerCategory> categories)
        {
            // CancellationToken.None means the event is published regardless of the request's
            // token.
            await _eventAggregator.PublishAsync(new WebContentBlockerCategoriesUpdated
            {
                Categories = categories
            }, CancellationToken.None);
        }

        private static Task LogError(List<IError> errors, string info)
        {
            // Error messages are joined with commas into one log line. Returning a completed task
            // lets this method serve as the async failure callback.
            _logger.Error(info + " .Errors: " + string.Join(", ", errors.Select(p => p.Message)));
            return Task.CompletedTask;
        }
    }
}
