/*
 * Builds a connection-quality rating report and sends it to the feedback API. The VPN state and
 * clean-web listener callbacks keep the latest protocol, state, reconnect flag and clean-web flag
 * in fields. PostConnectionRating reads those cached values, along with stored settings,
 * kill-switch status, app state and the external address, to fill a ConnectionRatingReport. If no
 * event has arrived before posting, the report carries the fields' default values. Errors during
 * posting are logged rather than rethrown.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Models;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.InternetKill;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Feedback
{
    public class ConnectionRating : IConnectionRating, IListenVpnStateChange, IListenCleanWebChanged
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _appVersion;
        private readonly IFeedbackClient _feedbackClient;
        private readonly SettingsStorage _settingsStorage;
        private readonly IInternetKillClient _internetKillClient;
        private readonly AppState _appState;
        private readonly IExternalUserDataProvider _externalUserData;
        private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;

        /// <summary>
        /// These four fields are overwritten by each listener callback and read only when a report
        /// is built, so a report reflects the last event received.
        /// </summary>
        private VpnProtocol _vpnProtocol;
        private VpnState _vpnState;
        private bool _isReconnect;
        private bool _isCleanWeb;

        public ConnectionRating(string appVersion, IFeedbackClient feedbackClient, SettingsStorage settingsStorage,
            IInternetKillClient internetKillClient, AppState appState, IExternalUserDataProvider externalUserDataProvider,
            INetworkAvailabilityChecker networkAvailabilityChecker)
        {
            _appVersion = appVersion;
            _feedbackClient = feedbackClient;
            _settingsStorage = settingsStorage;
            _internetKillClient = internetKillClient;
            _appState = appState;
            _externalUserData = externalUserDataProvider;
            _networkAvailabilityChecker = networkAvailabilityChecker;
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            _vpnProtocol = args.CurrentProtocol;
            _vpnState = args.State;
            // Only ReconnectAfterDrop sets the flag; any other reason clears it, so it describes
            // the latest state change alone.
            _isReconnect = args.ConnectionReason == ConnectionReason.ReconnectAfterDrop;
        }

        public void OnCleanWebStatusChanged(bool isOn)
        {
            _isCleanWeb = isOn;
        }

        /// <summary>
        /// Never throws to the caller: exceptions that ExceptionHelper classifies as API errors are
        /// logged at debug level, and all others at error level. The 30-second token is passed only
        /// to the final post call, so the settings and additional-info lookups before it are not
        /// bound by that limit.
        /// </summary>
        public async Task PostConnectionRating(string feedback, bool isPersonalInfoPermitted, bool like, string tag)
        {
            try
            {
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
                {
                    var client = _feedbackClient;
                    var deviceId = await _settingsStorage.GetDeviceId();

                    var report = new ConnectionRatingReport
                    {
                        AppLanguage = await _settingsStorage.GetCultureName(),
                        AppVersion = _appVersion,
                        ConnectedToServer = _vpnState == VpnState.Connected,
                        CountryCode = await _settingsStorage.GetUsersCountryIsoCode(),
                        Platform = "Windows",
                        Feedback = feedback,
                        IsContactAllowed = isPersonalInfoPermitted,
                        Like = like,
                        Tag = tag,
                        Protocol = _vpnProtocol.ToString(),
                        AdditionalInfo = await GetAdditionalInfo()
                    };

                    await client.PostConnectionRating(deviceId, report, cts.Token);
                }
            }
            catch (Exception e) when (ExceptionHelper.IsApiException(e))
            {
                Logger.Debug(e, $"Rating post failed ({e.GetBaseException().Message})");
            }
            catch (Exception e)
            {
                Logger.Error(e, $"Unexpected error on step: RatingPost");
            }
        }

        /// <summary>
        /// Produces one line per diagnostic value in a fixed order, awaiting the kill-switch query
        /// and the external address lookup along the way; any exception from those awaits
        /// propagates to PostConnectionRating's handlers.
        /// </summary>
        private async Task<string> GetAdditionalInfo()
        {
            var info = new StringBuilder();

            info.AppendLine(string.Format("idq1", _networkAvailabilityChecker.IsAvailable()));
            info.AppendLine(string.Format("idk", _vpnState));
            info.AppendLine(string.Format("idq0", _isReconnect));

            var infoPart = info;
            infoPart.AppendLine(string.Format("idp6",
                await _internetKillClient.IsInternetKillEnabledAsync()));

            info.AppendLine(string.Format("idp7", _appState.IsRestricted));
            info.AppendLine(string.Format("idp5", _appState.UseNoodleDomain));
            info.AppendLine(string.Format("idq2", _isCleanWeb));

            infoPart = info;
            // The external address is placed between two fixed marker strings, so the line is
            // still written even when the address is empty.
            infoPart.AppendLine("idr6" + await GetExternalIp() + "idr7");
            return info.ToString();
        }

        /// <summary>
        /// Returns the address only when the lookup succeeded and the result is marked Secured; a
        /// failed or unsecured result yields an empty string.
        /// </summary>
        private async Task<string> GetExternalIp()
        {
            var result = await _externalUserData.GetExternalUserData();
            return result.Success && result.Value.Secured ? result.Value.Ip : string.Empty;
        }
    }
}
