/*
 * Answers the MediatR query on whether the email scam checker feature is available by passing
 * AvailableFeature.EmailScamChecker to the feature availability provider and returning its answer
 * as the query result.
 */
using MediatR;
using Calvelix.Domain.Features.FeaturesAvailability;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Features.EmailScamChecker.Queries.Handlers
{
    public class EmailScamCheckerQueryHandler : IRequestHandler<IsEmailScamCheckerFeatureAvailableQuery, bool>
    {
        private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;

        public EmailScamCheckerQueryHandler(IFeatureAvailabilityProvider featureAvailabilityProvider)
        {
            _featureAvailabilityProvider = featureAvailabilityProvider;
        }

        public async Task<bool> Handle(IsEmailScamCheckerFeatureAvailableQuery request,
            CancellationToken cancellationToken)
        {
            return await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.EmailScamChecker);
        }
    }
}
