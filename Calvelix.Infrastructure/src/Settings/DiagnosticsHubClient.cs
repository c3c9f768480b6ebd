/*
 * Starts a diagnostics collection on the VPN hub and reports how it ended. CollectDiagnostics
 * restarts a stopwatch, gathers the current user if there is one, the bypasser data and the
 * configured domain, and sends them to the hub in one model. The hub's completed or failed message
 * later arrives through the Caliburn.Micro IHandle handlers, which raise
 * OnDiagnosticsCollectionCompleted and send an analytics event with the tag and elapsed whole
 * seconds. Those handlers therefore rely on the tag and stopwatch set by the latest
 * CollectDiagnostics call.
 */
using System.Diagnostics;

using System.Linq.Expressions;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.Infrastructure.Features.Bypasser;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.Diagnostics.Events;
using Calvelix.ServiceContracts.Diagnostics.Hubs;
using Calvelix.ServiceContracts.Diagnostics.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.Settings
{
    public class DiagnosticsHubClient : IDiagnosticsClient, IHandle<DiagnosticsCollectionCompleted>, IHandle<DiagnosticsCollectionFailed>
    {
        public DiagnosticsHubClient(
            IVpnHubConnection vpnHubConnection,
            IUserManager userManager,
            IAnalyticsController analyticsController,
            IBypasserDataService bypasserDataService,
            IUserSettingsStorage userSettingsStorage)
        {
            _vpnHubConnection = vpnHubConnection;
            _userManager = userManager;
            _analyticsController = analyticsController;
            _bypasserDataService = bypasserDataService;
            _userSettingsStorage = userSettingsStorage;
            _stopwatch = new Stopwatch();
        }

        public event EventHandler<string>? OnDiagnosticsCollectionCompleted;

        public async Task<FluentResults.Result> CollectDiagnostics(string tag, string description)
        {
            // Restarting sets the elapsed time back to zero, so the handlers measure from this
            // latest request; overlapping requests share one stopwatch and one tag.
            _stopwatch.Restart();

            // A DomainException while getting the user becomes None, so collection still goes
            // ahead without a signed-in user.
            var user = await GetUserForDiagnostics();
            var bypasserData = await _bypasserDataService.GetBypasserData();

            // Kept for the completion handlers, which report analytics under this tag.
            _tag = tag;
            var settings = await _userSettingsStorage.GetUserSettings();
            // Null when no domain is available, and DomainName is then sent as null.
            var domainName = settings.AvailableDomain?.Url;

            return await _vpnHubConnection
                .DiagnosticsHub
                .Invoke(h => h.CollectDiagnostics(CreateDiagnosticsCollectionModel(tag, description, user, bypasserData, domainName)));
        }

        /// <summary>
        /// Asks the hub which diagnostics features are available; hub errors come back inside the
        /// result.
        /// </summary>
        public async Task<FluentResults.Result<FeatureStatus>> GetFeatureStatus()
        {
            return await _vpnHubConnection
                .DiagnosticsHub
                .Get(h => h.GetFeatureStatus());
        }

        public Task HandleAsync(DiagnosticsCollectionCompleted message, CancellationToken cancellationToken)
        {
            OnDiagnosticsCollectionCompleted?.Invoke(this, message.Id);
            // Seconds are rounded to a whole number with Math.Round's default to-even midpoint
            // rule: 12.5 s gives 12, 13.5 s gives 14, 12.6 s gives 13. The analytics task is
            // handed to Forget instead of being awaited.
            _analyticsController.TriggerEvent("Diagnostics", "Success", _tag, Convert.ToInt32(Math.Round(_stopwatch.Elapsed.TotalSeconds, 0))).Forget();
            _stopwatch.Stop();
            return Task.CompletedTask;
        }

        public Task HandleAsync(DiagnosticsCollectionFailed message, CancellationToken cancellationToken)
        {
            // On failure subscribers get an empty string instead of a collection Id.
            OnDiagnosticsCollectionCompleted?.Invoke(this, string.Empty);
            _analyticsController.TriggerEvent("Diagnostics", "Failure", _tag, Convert.ToInt32(Math.Round(_stopwatch.Elapsed.TotalSeconds, 0))).Forget();
            _stopwatch.Stop();
            return Task.CompletedTask;
        }

        private async Task<Option<User>> GetUserForDiagnostics()
        {
            try
            {
                return await _userManager.GetCurrentUser();
            }
            catch (DomainException)
            {
                return Option<User>.None;
            }
        }

        /// <summary>
        /// With no user, Email falls back to the last username tried at sign-in and UserId is
        /// empty.
        /// </summary>
        private DiagnosticsCollectionModel CreateDiagnosticsCollectionModel(
            string tag,
            string description,
            Option<User> user,
            Infrastructure.Diagnostics.Contracts.Bypasser.BypasserDataDto bypasserData,
            string? domainName) =>
            new()
            {
                Email = user.HasValue ? user.Value.Email : _userManager.GetLastAttemptedUsername(),
                Tag = tag,
                UserId = user.HasValue ? user.Value.Id : string.Empty,
                Description = description,
                AppDataPath = Utilities.FileSystem.SpecialFoldersPaths.AppDataFolder,
                TempFolder = Utilities.FileSystem.SpecialFoldersPaths.TempFolder,
                BypasserData = bypasserData,
                DomainName = domainName
            };

        private readonly IAnalyticsController _analyticsController;
        private readonly IBypasserDataService _bypasserDataService;
        private readonly Stopwatch _stopwatch;
        private readonly IUserManager _userManager;
        private readonly IVpnHubConnection _vpnHubConnection;
        private readonly IUserSettingsStorage _userSettingsStorage;
        private string? _tag;
    }
}
