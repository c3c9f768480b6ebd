/*
 * Asks the diagnostics hub to gather a diagnostics package for the current user, then reports the
 * outcome as an event and an analytics entry. CollectDiagnostics restarts a stopwatch, stores the
 * tag and invokes the hub. The completion arrives separately as a DiagnosticsCollectionCompleted
 * message, and HandleAsync reads the same stopwatch and tag. Both fields are shared per instance,
 * so starting a second collection before the first completes replaces the tag and restarts the
 * timing.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Hubs;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.Diagnostics;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Settings
{
    public class DiagnosticsHubClient : IDiagnosticsClient, IHandle<DiagnosticsCollectionCompleted>
    {
        private readonly IVpnHubConnection _vpnHubConnection;
        private readonly IUserManager _userManager;
        private readonly IAnalyticsController _analyticsController;
        private readonly System.Diagnostics.Stopwatch _timer;
        private string _tag;

        public DiagnosticsHubClient(IVpnHubConnection vpnHubConnection, IUserManager userManager, IAnalyticsController analyticsController)
        {
            _vpnHubConnection = vpnHubConnection;
            _userManager = userManager;
            _analyticsController = analyticsController;
            _timer = new System.Diagnostics.Stopwatch();
        }

        public async Task CollectDiagnostics(string tag, string description)
        {
            _timer.Restart();
            // A DomainException while reading the user yields None, so collection still goes ahead
            // without a signed-in user.
            var user = await GetUser();

            // The hub is given the Calvelix folder under roaming AppData as the output folder,
            // along with the user's temp path.
            var outputFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Calvelix");
            var tempPath = Path.GetTempPath();

            _tag = tag;

            // Without a user, the last attempted username takes the place of the email and the
            // user id is sent empty.
            await _vpnHubConnection.DiagnosticsHub
                .Invoke(x => x.CollectDiagnostics(
                    user.HasValue ? user.Value.Email : _userManager.GetLastAttemptedUsername(), 
                    tag,
                    user.HasValue ? user.Value.Id : string.Empty,
                    description,
                    outputFolder,
                    tempPath));
        }

        public event EventHandler<string> OnDiagnosticsCollectionCompleted;

        public Task HandleAsync(DiagnosticsCollectionCompleted message, CancellationToken cancellationToken)
        {
            // Subscribers get the message Id, and the branch below counts an empty or null Id as a
            // failed collection.
            OnDiagnosticsCollectionCompleted?.Invoke(this, message.Id);

            if (!string.IsNullOrEmpty(message.Id))
            {
                // Duration is sent in whole seconds using Math.Round's default to-even rule, so
                // 2.5 s becomes 2 and 3.6 s becomes 4. The analytics task is not awaited.
                _analyticsController.TriggerEvent(
                    AnalyticsCategory.Support,
                    AnalyticsAction.DiagnosticsFileCreatedKey,
                    _tag,
                    Convert.ToInt32(Math.Round(_timer.Elapsed.TotalSeconds, 0)),
                    false,
                    true).Forget();
            }
            else
            {
                _analyticsController.TriggerEvent(
                    AnalyticsCategory.Support,
                    AnalyticsAction.DiagnosticsFileCreationFailedKey,
                    _tag,
                    Convert.ToInt32(Math.Round(_timer.Elapsed.TotalSeconds, 0)),
                    false,
                    true).Forget();
            }

            _timer.Stop();
            return Task.CompletedTask;
        }

        private async Task<Option<User>> GetUser()
        {
            try
            {
                return await _userManager.GetCurrentUser();
            }
            catch (Domain.Errors.DomainException)
            {
                return Option<User>.None;
            }
        }
    }
}
