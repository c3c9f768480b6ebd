/*
 * Builds and posts connection ratings. It listens for VPN state, CleanWeb and experiment change
 * messages and keeps their latest values in fields, which it folds into a ConnectionRatingReport
 * with a text block of diagnostics. Each time the VPN reaches Disconnected, a report is built with
 * like set to false and stored. SendReport either reuses that stored report with the user's answer
 * written over it, or builds a fresh one. It then posts the report with the device id and raises
 * FeedbackSubmitted whether or not the post succeeded.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Feedback
{
    public class ConnectionRating : IConnectionRating,
        IHandle<VpnStateChanged>,
        IHandle<CleanWebChanged>,
        IHandle<ExperimentsChanged>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly string _appVersion;
        private readonly IFeedbackClient _feedbackClient;
        private readonly Domain.Settings.SettingsStorage _settingsStorage;
        private readonly IKillSwitchClient _killSwitchClient;
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly IExternalUserDataProvider _externalUserDataProvider;
        private readonly IUnsecuredExternalUserDataRepository _externalUserDataRepo;
        private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;
        private readonly IDeviceInfoProvider _deviceInfoProvider;
        /// <summary>
        /// These snapshot fields are set only by the HandleAsync methods and hold their default
        /// values until the first matching message arrives.
        /// </summary>
        private VpnProtocol _currentProtocol;
        private VpnState _currentVpnState;
        private bool _isConnectedAfterDrop;
        private bool _isCleanWebOn;
        /// <summary>
        /// Stays false until an ExperimentsChanged message arrives, so until then SendReport always
        /// builds a fresh report.
        /// </summary>
        private bool _shouldReportAfterDisconnect;
        /// <summary>
        /// Null until the first Disconnected state and replaced on each later one; SendReport does
        /// not clear it, so the same instance can be updated and posted more than once.
        /// </summary>
        private ConnectionRatingReport _connectionRatingReport;

        public event Action<FeedbackData> FeedbackSubmitted;

        public ConnectionRating(
            string appVersion,
            IFeedbackClient feedbackClient,
            Domain.Settings.SettingsStorage settingsStorage,
            IKillSwitchClient killSwitchClient,
            IRestrictedModeState restrictedModeState,
            IExternalUserDataProvider externalUserDataProvider,
            INetworkAvailabilityChecker networkAvailabilityChecker,
            IUnsecuredExternalUserDataRepository externalUserDataRepo,
            IDeviceInfoProvider deviceInfoProvider)
        {
            _appVersion = appVersion;
            _feedbackClient = feedbackClient;
            _settingsStorage = settingsStorage;
            _killSwitchClient = killSwitchClient;
            _restrictedModeState = restrictedModeState;
            _externalUserDataProvider = externalUserDataProvider;
            _externalUserDataRepo = externalUserDataRepo;
            _networkAvailabilityChecker = networkAvailabilityChecker;
            _deviceInfoProvider = deviceInfoProvider;
        }

        public Task HandleAsync(CleanWebChanged message, CancellationToken cancellationToken)
        {
            _isCleanWebOn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
        {
            // Each message overwrites the flag, so a later experiment set without the B variant
            // turns reuse of the stored report off again.
            _shouldReportAfterDisconnect = message.Experiments.HasBVariantOf("feature_connection_rating");

            return Task.CompletedTask;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            _currentProtocol = message.CurrentProtocol;
            _currentVpnState = message.State;
            // Any other reason sets this to false, so the flag describes only the most recent
            // state change.
            _isConnectedAfterDrop = message.ConnectionReason == ConnectionReason.ReconnectAfterDrop;

            // The report is built here so its diagnostics show the state at the moment of
            // disconnect, for example "VPNState: *Disconnected*". With no location,
            // ConnectedToServer is null.
            if (message.State == VpnState.Disconnected)
            {
                var report = await BuildConnectionRatingReport(
                    like: false,
                    message.Location.HasValue ? message.Location.Value.ConnectionName : null);
                _connectionRatingReport = report;
            }
        }

        /// <summary>
        /// In the experiment's B variant the report built at the last disconnect is sent with the
        /// user's answer filled in; otherwise a report is built now. Failures are logged, not thrown.
        /// </summary>
        public async Task SendReport(bool like, string connectedToServer, string? feedback = null, string? tag = null, bool allowContact = false)
        {
            try
            {
                // On the reuse path the connectedToServer argument is ignored; the server name
                // comes from the location seen at the last disconnect.
                var report = _shouldReportAfterDisconnect && _connectionRatingReport != null
                    ? UpdateDynamicReportProperties(_connectionRatingReport, feedback, allowContact, like, tag)
                    : await BuildConnectionRatingReport(like, connectedToServer, feedback, tag, allowContact);
                var clientId = await _deviceInfoProvider.GetDeviceId();

                // The 30-second limit covers only the post, not the device id lookup or the report
                // building above.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                await _feedbackClient.PostConnectionRating(clientId, report, cancellationToken: cts.Token);
            }
            catch (Exception e) when (e.IsApiException())
            {
                // API exceptions are logged at Debug and all others at Error below; neither is
                // rethrown, so callers never see a failed post.
                _logger.Debug(e, $"Rating post failed ({e.GetBaseException().Message})");
            }
            catch (Exception e)
            {
                _logger.Error(e, "Unexpected error on step: RatingPost");
            }

            // Reached after success and after either caught failure, so subscribers hear of every
            // attempt.
            FeedbackSubmitted?.Invoke(new FeedbackData { Like = like, Feedback = feedback, Tag = tag });
        }

        private async Task<ConnectionRatingReport> BuildConnectionRatingReport(bool like, string connectedToServer, string feedback = null, string tag = null, bool allowContact = false)
        {
            // A null or empty culture name falls back to "en".
            var appLanguage = await _settingsStorage.GetCultureName();
            var connectionProperties = new ConnectionRatingReport
            {
                AppLanguage = string.IsNullOrEmpty(appLanguage) ? "en" : appLanguage,
                AppVersion = _appVersion,
                ConnectedToServer = connectedToServer,
                CountryCode = await _externalUserDataRepo.GetUnsecuredExternalUserDataCountryCode(),
                Platform = "windows",
                Feedback = feedback,
                IsContactAllowed = allowContact,
                Like = like,
                Tag = tag,
                Protocol = _currentProtocol.ToString(),
                AdditionalInfo = await BuildAdditionalField()
            };

            return connectionProperties;
        }

        private async Task<string> BuildAdditionalField()
        {
            // Each line has the form "Name: *value*", with booleans written as True or False, such
            // as "CleanWeb: *True*"; the awaited lookups run one after another.
            var sb = new StringBuilder();
            sb.AppendLine(CultureInfo.InvariantCulture, $"IsOnline: *{await _networkAvailabilityChecker.IsAvailableAsync()}*");
            sb.AppendLine(CultureInfo.InvariantCulture, $"VPNState: *{_currentVpnState}*");
            sb.AppendLine(CultureInfo.InvariantCulture, $"ConnectedAfterDrop: *{_isConnectedAfterDrop}*");
            // Writes the query result's ValueOrDefault rather than requiring the query to have
            // succeeded.
            sb.AppendLine(CultureInfo.InvariantCulture, $"KillSwitch: *{(await _killSwitchClient.IsInternetKillEnabledAsync()).ValueOrDefault}*");
            sb.AppendLine(CultureInfo.InvariantCulture, $"Restricted: *{_restrictedModeState.IsRestricted}*");
            sb.AppendLine(CultureInfo.InvariantCulture, $"Noodle: *{_restrictedModeState.IsDefaultDomainBlocked}*");
            sb.AppendLine(CultureInfo.InvariantCulture, $"CleanWeb: *{_isCleanWebOn}*");
            sb.AppendLine(CultureInfo.InvariantCulture, $"IP: *{await GetCurrentIp()}*");

            return sb.ToString();
        }

        private async Task<string> GetCurrentIp()
        {
            var result = await _externalUserDataProvider.GetExternalUserData(1);
            // The IP is written only when the lookup succeeded and reported Secured; otherwise the
            // line reads "IP: **".
            return result.IsSuccess && result.Value.Secured ? result.Value.Ip : string.Empty;
        }

        /// <summary>
        /// Changes the given report in place and returns that same instance; language, protocol,
        /// server and AdditionalInfo keep their disconnect-time values.
        /// </summary>
        private static ConnectionRatingReport UpdateDynamicReportProperties(ConnectionRatingReport report, string feedback, bool isContactAllowed, bool like, string tag)
        {
            report.Feedback = feedback;
            report.IsContactAllowed = isContactAllowed;
            report.Like = like;
            report.Tag = tag;
            return report;
        }
    }
}
