/*
 * Decides whether to badge a user who is new to antivirus. Feature changes, login and setup
 * completion all call the base class's UpdateStatusIfAntivirusAvailable. The start of a scan
 * initialization turns the badge inactive straight away. GetStatus is true only when the antivirus
 * feature is available, the legacy service reports no earlier antivirus use and the scan client
 * does not report a completed scan.
 */
using Caliburn.Micro;
using TelleRen.Common.Badge.Triggers;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Features;
using Calvelix.Domain.Features.Events;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Setup.Legacy;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Utilities;

namespace TelleRen.Setup.BadgeTriggers
{
    public class NewAntivirusUserBadgeTrigger :
        AntivirusRequiredBadgeTriggerBase,
        IHandle<AvailableFeaturesChanged>,
        IHandle<ScanInitializationStarted>,
        IHandle<UserLoggedIn>,
        IHandle<AntivirusSetupFinished>
    {
        private readonly IScanClient _scanClient;
        private readonly ILegacyAntivirusService _legacyAntivirusService;
        private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;

        public NewAntivirusUserBadgeTrigger(
            IScanClient scanClient,
            ILegacyAntivirusService legacyAntivirusService,
            IFeatureAvailabilityProvider featureAvailabilityProvider,
            IAntivirusHubConnectionManager antivirusHubConnectionManager) : base(antivirusHubConnectionManager)
        {
            _scanClient = scanClient;
            _legacyAntivirusService = legacyAntivirusService;
            _featureAvailabilityProvider = featureAvailabilityProvider;
        }

        public async Task HandleAsync(AvailableFeaturesChanged message, CancellationToken cancellationToken)
        {
            await UpdateStatusIfAntivirusAvailable();
        }

        public Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
        {
            // The status goes inactive here without querying any client.
            UpdateStatusToInActive();

            return Task.CompletedTask;
        }

        public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
        {
            await UpdateStatusIfAntivirusAvailable();
        }

        public async Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
        {
            await UpdateStatusIfAntivirusAvailable();
        }

        protected override async Task<bool> GetStatus()
        {
            // An unavailable feature returns false before either the legacy service or the scan
            // client is called.
            if (await IsAntivirusFeatureUnavailable())
            {
                return false;
            }

            var wasUsing = await _legacyAntivirusService.WasUsingAntivirusBefore();
            if (wasUsing)
            {
                return false;
            }

            // HasCompletedScan returns a nullable result, and null counts as no completed scan.
            // For example, null gives !false, which is true and shows the badge, while true gives
            // false.
            return !(await _scanClient.HasCompletedScan()).GetValueOrDefault(false);
        }

        private async Task<bool> IsAntivirusFeatureUnavailable()
        {
            return !await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus);
        }
    }
}
