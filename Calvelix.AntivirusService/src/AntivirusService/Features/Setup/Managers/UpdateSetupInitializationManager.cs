/*
 * Decides whether an engine update setup should be requested, and if so publishes
 * UpdateSetupDetected. The check runs whenever an antivirus client connects or the subscription
 * expiry date changes. It stops at the first gate that fails, in a fixed order: an expired
 * subscription, a settings flag marking a new service, then any engine state other than NotSetup.
 * Only after all three gates pass are the license type and the root certificate approval fetched,
 * so runs that end early skip those lookups. The constructor subscribes the instance to the event
 * aggregator.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using TelleRen.Core.Contracts.NetProtection;
using Calvelix.AntivirusService.Connection.Events;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.Setup.Models;
using Calvelix.AntivirusService.Features.License.Queries;
using Calvelix.AntivirusService.Features.Setup.Events;
using Calvelix.AntivirusService.Features.Setup.Queries;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.Messaging;
using NLog;
using TelleRen.Persistence.Contracts.Settings;

namespace Calvelix.AntivirusService.Features.Setup.Managers
{
    public class UpdateSetupInitializationManager :
        IHandle<AntivirusSubscriptionExpirationDateChanged>,
        IHandle<AntivirusClientConnected>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IAntivirusSubscriptionExpirationInfoProvider _subscriptionExpirationInfoProvider;
        private readonly IRootCertificateStatusProvider _rootCertificateStatusProvider;
        private readonly IServiceSettingsRepository _settingsRepository;
        private readonly IEventAggregator _eventAggregator;
        private readonly IMediator _mediator;

        public UpdateSetupInitializationManager(
            IMediator mediator,
            IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider,
            IServiceSettingsRepository settingsRepository,
            IRootCertificateStatusProvider rootCertificateStatusProvider,
            IEventAggregator eventAggregator)
        {
            _mediator = mediator;
            _settingsRepository = settingsRepository;
            _eventAggregator = eventAggregator;
            _subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;
            _rootCertificateStatusProvider = rootCertificateStatusProvider;

            _eventAggregator.Subscribe(this);
        }
        
        /// <summary>
        /// Both events lead to the same check; the message contents are not used.
        /// </summary>
        public async Task HandleAsync(AntivirusClientConnected message, CancellationToken cancellationToken)
        {
            await DetectIfAntivirusUpdateNeeded(cancellationToken);
        }

        public async Task HandleAsync(AntivirusSubscriptionExpirationDateChanged message, CancellationToken cancellationToken)
        {
            await DetectIfAntivirusUpdateNeeded(cancellationToken);
        }

        private async Task DetectIfAntivirusUpdateNeeded(CancellationToken cancellationToken)
        {
            // This gate is checked first; an expired subscription ends the run before the settings
            // or the setup state are read.
            if (await _subscriptionExpirationInfoProvider.IsExpired())
            {
                LogSkipReason("user is not logged in");
                return;
            }

            var settings = await _settingsRepository.GetServiceSettings();
            // A service flagged as new stops here, so setup is only requested for a service whose
            // settings do not mark it as new.
            if (settings.IsNewService)
            {
                LogSkipReason("new service");
                return;
            }

            var currentSetupState = await _mediator.Send(new AntivirusSetupStateQuery(), cancellationToken);
            // Only NotSetup leads on; RepairNeeded and Setup states are skipped here, even though
            // RepairNeeded also means the engine needs work.
            if (currentSetupState != EngineSetupState.NotSetup)
            {
                LogSkipReason("setup is not required");
                return;
            }

            var licenseType = await GetLicenseType(cancellationToken);
            var isRootCertificateApproved = await _rootCertificateStatusProvider.IsRootCertificateApproved();

            // The event carries the same license and certificate values that the query handler
            // packs into a SetupConfig for CurrentAntivirusSetupConfigQuery.
            await PublishSetupRequired(licenseType, isRootCertificateApproved);
        }

        private async Task<LicenseType> GetLicenseType(CancellationToken cancellationToken)
        {
            var licenseType = await _mediator.Send(new LicenseTypeQuery(), cancellationToken);
            // Example: a query that returns None leads to UpdateSetupDetected with
            // LicenseType.LocalOnly; any other value passes through unchanged.
            return licenseType == LicenseType.None ? LicenseType.LocalOnly : licenseType;
        }

        private Task PublishSetupRequired(LicenseType licenseType, bool isRootCertificateApproved) 
        {
            // No cancellation token is passed here, so the incoming token covers the queries but
            // not this publish.
            return _eventAggregator.PublishAsync(new UpdateSetupDetected
            {
                LicenseType = licenseType,
                IsRootCertificateApproved = isRootCertificateApproved,
            });
        }

        /// <summary>
        /// Every skip path logs at Info level through this helper, for example "Skipping update
        /// setup, reason: new service."
        /// </summary>
        private static void LogSkipReason(string skipReason)
        {
            _logger.Info($"Skipping update setup, reason: {skipReason}.");
        }
    }
}
