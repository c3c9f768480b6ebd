/*
 * Tracks onboarding for the search product. Availability comes from the feature provider, and
 * "already onboarded" comes from a stored flag in the onboarding repository. OpenSearchQuery opens
 * the browser on the query through a UI-thread message, marks the step Completed and persists the
 * flag, so later GetProductDetails calls report the product as onboarded. InitializeContext resets
 * CompletionStatus to NotCompleted at the start of a session.
 */
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Infrastructure.Onboarding;

namespace Calvelix.Features.DynamicOnboarding.Services.Search
{
    public class SearchOnboardingService : ISearchOnboardingService
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
        private readonly IOnboardingRepository _onboardingStorage;
        
        public SearchOnboardingService(
            IFeatureAvailabilityProvider featureAvailabilityProvider,
            IEventAggregator eventAggregator, 
            IOnboardingRepository onboardingStorage)
        {
            _featureAvailabilityProvider = featureAvailabilityProvider;
            _eventAggregator = eventAggregator;
            _onboardingStorage = onboardingStorage;
        }
        
        /// <summary>
        /// Holds the enum default until InitializeContext sets NotCompleted or OpenSearchQuery sets
        /// Completed.
        /// </summary>
        public ProductOnboardingCompletionStatus CompletionStatus { get; private set; } = default;
        
        public Task InitializeContext()
        {
            CompletionStatus = ProductOnboardingCompletionStatus.NotCompleted;
            return Task.FromResult(CompletionStatus);
        }

        /// <summary>
        /// Both lookups are awaited in sequence; the second reads the flag written by
        /// OpenSearchQuery.
        /// </summary>
        public async Task<OnboardingProductDetails> GetProductDetails()
        {
            bool isSearchProductAvailable = await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Search);
            bool isAlreadyOnboarded = await _onboardingStorage.GetIsSearchUsed();

            return new OnboardingProductDetails
            {
                IsAvailable = isSearchProductAvailable,
                ProductName = "Search",
                IsAlreadyOnboarded = isAlreadyOnboarded
            };
        }

        /// <summary>
        /// The steps run in order: publish, then mark Completed, then persist. If publishing
        /// throws, neither the status nor the stored flag changes.
        /// </summary>
        public async Task OpenSearchQuery(string query)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.Search, false, true, false, query, BrowserMessageSource.Undefined));
            CompletionStatus = ProductOnboardingCompletionStatus.Completed;
            await _onboardingStorage.SetIsSearchUsed(true);
        }
    }
}
