/*
 * Keeps a running set of analytics values and turns them into a string dictionary on request. The
 * values come from four sources: event-aggregator messages handled through the IHandle interfaces,
 * antivirus bridge and connection events wired up in the constructor, public Update and setter
 * calls, and device lookups done once in Initialize. GetCustomDimensions reads the cached fields
 * at the moment it is called and drops every null or empty value. On a VPN disconnect the
 * VpnStateChanged handler can also save one such snapshot, and GetDisconnectState hands it out a
 * single time. Initialize must run before the OS name, device, time zone and region values can
 * appear in any snapshot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.AntivirusService.Contracts.WebcamProtection.Events;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Locations.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.Device;
using Calvelix.Utilities.Functional;
using Calvelix.Utilities.Localization;
using Calvelix.Utilities.OperatingSystem;
using TimeZoneConverter;

namespace Calvelix.Infrastructure.Analytics
{
    public class DimensionsCache : IDimensionsCache,
        IHandle<AppSplitTunnelStatusChanged>,
        IHandle<ReverseAppSplitTunnelStatusChanged>,
        IHandle<WebsitesSplitTunnelStatusChanged>,
        IHandle<SplitTunneledAppsChanged>,
        IHandle<ReverseSplitTunneledAppsChanged>,
        IHandle<SplitTunneledWebsitesChanged>,
        IHandle<DedicatedIpStatusChanged>,
        IHandle<VpnStateChanged>,
        IHandle<CleanWebChanged>,
        IHandle<CrashReportingChanged>,
        IHandle<DarkModeChanged>,
        IHandle<AutoConnectStatusChanged>,
        IHandle<AutoConnectLocationChanged>,
        IHandle<WebContentBlockerStateChanged>
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IAntivirusHubConnectionManager _antivirusConnectionManager;
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly string _appVersion;
        private readonly string _monitorResolution;
        private readonly IAntivirusMessageBridgeClient _messageBridgeClient;
        private readonly IRealtimeProtectionClient _realtimeProtectionClient;
        private readonly IScheduledScanClient _scheduledScanClient;
        private readonly IWebcamProtectionClient _webcamProtectionClient;
        private readonly INetProtectionClient _netProtectionClient;
        private readonly IWindowsVersionProvider _windowsVersionProvider;
        private readonly IDeviceService _deviceService;
        private readonly IDeviceInfoProvider _deviceInfoProvider;
        private readonly IUnsecuredExternalUserDataRepository _externalUserDataRepository;

        /// <summary>
        /// Set from scheduled-scan queries. It is the negation of "all scheduled scans disabled",
        /// so it is true when at least one schedule is active.
        /// </summary>
        private bool _anyScheduledScansEnabled;
        private int _appsBypassVpnCount;
        private int _appsRouteViaVpnCount;
        private string _autoconnectPreference;
        private string _city;
        private string _countryIso;
        private string _exitHostname;
        private string _experimentHeader;
        private bool _isAppsBypassVpn;
        private bool _isAppsRouteViaVpn;
        private bool _isAutoconnectOn;
        private bool _isCleanWebOn;
        private bool _isConnectionViaOptimal;
        private bool _isCrashReportingOn;
        private bool _isDarkModeOn;
        private bool _isIpRotatorEnabled;
        private bool _isKillSwitchOn;
        /// <summary>
        /// Has three states. Null means not connected and the key is dropped, false means connected
        /// without multi-hop, and true means connected through a multi-hop exit.
        /// </summary>
        private bool? _isMultiHopConnection;
        /// <summary>
        /// Has three states that follow connection changes in SetDedicatedIpConnection. After a
        /// dedicated IP connection ends, it holds false for one Disconnected event and then returns
        /// to null.
        /// </summary>
        private bool? _isDedicatedIpConnection;
        private string _isp;
        private bool _isRealtimeEnabled;
        private bool? _isNetProtectionEnabled;
        private bool _isRestrictionModeEnabled;
        private bool _isStartWithOs;
        private bool _isVisibleOnLocalNetwork;
        private bool? _isWebcamProtectionOn;
        private bool _isWebsitesBypassVpn;
        private int _numberOfReferralLinkCopies;
        private int _numberOfTicketsSent;
        private int _numberOfTrustedNetworks;
        private string _optimalLocationType;
        private string _osVersion;
        private VpnProtocol _protocolPreference;
        private string _osName;
        private string _timeZone;
        private string _deviceRegion;
        private string _deviceManufacturer;
        private string _deviceModel;
        private bool? _isWebContentBlockerOn;
        private Option<User> _user;
        private string _vpnHostname;
        private string _vpnIpAddress;
        private string _vpnProtocol;
        private int _websitesBypassVpnCount;
        /// <summary>
        /// The latest dedicated IP status from DedicatedIpStatusChanged. It is kept apart from the
        /// reported dimension below, which is only recomputed on VPN state changes.
        /// </summary>
        private bool _isDedicatedIpAnonymous;
        private bool? _isDedicatedIpAnonymousDimension;
        /// <summary>
        /// Set by UpdateExperiments. When it is true, each Disconnected event saves a snapshot into
        /// _disconnectState.
        /// </summary>
        private bool _shouldStoreDisconnectState;
        /// <summary>
        /// A one-shot snapshot. GetDisconnectState returns it and resets it to null.
        /// </summary>
        private Dictionary<string, string> _disconnectState;
        private string _countryName;

        public DimensionsCache(string appVersion,
            string monitorResolution,
            IRestrictedModeState restrictedModeState,
            IRealtimeProtectionClient realtimeProtectionClient,
            IScheduledScanClient scheduledScanClient,
            IAntivirusMessageBridgeClient messageBridgeClient,
            IWindowsVersionProvider windowsVersionProvider,
            IAntivirusHubConnectionManager antivirusConnectionManager,
            IWebcamProtectionClient webcamProtectionClient,
            INetProtectionClient netProtectionClient,
            IDeviceService deviceService,
            IDeviceInfoProvider deviceInfoProvider,
            IUnsecuredExternalUserDataRepository externalUserDataRepository)
        {
            _appVersion = appVersion;
            _realtimeProtectionClient = realtimeProtectionClient;
            _scheduledScanClient = scheduledScanClient;
            _restrictedModeState = restrictedModeState;
            _messageBridgeClient = messageBridgeClient;
            _windowsVersionProvider = windowsVersionProvider;
            _antivirusConnectionManager = antivirusConnectionManager;
            _webcamProtectionClient = webcamProtectionClient;
            _netProtectionClient = netProtectionClient;
            _deviceService = deviceService;
            _externalUserDataRepository = externalUserDataRepository;
            _monitorResolution = monitorResolution;
            _deviceInfoProvider = deviceInfoProvider;

            // Subscribing here means bridge and connection events can update fields from the
            // moment the object exists, even before Initialize runs.
            SubscribeToEvents();
        }

        /// <summary>
        /// Each flag only decides whether its optional values are filled in. A value left out is
        /// set to null, so the filter at the end removes it instead of sending an empty key.
        /// </summary>
        public async Task<Dictionary<string, string>> GetCustomDimensions(
            bool isWithAddressInformation = false,
            bool isWithUserInfo = true,
            bool isWithQuickAutoConnectInfo = true)
        {
            // Fills the country code and name from storage only when no earlier update has set
            // them. The repository is still read on every call.
            await EnsureCountryInfoRetrievedFromStorage();
            // A collection initializer calls Add for each entry, so a key that appears twice
            // throws ArgumentException. Any new entry needs a key that is not already in this
            // list.
            var dimensions = new Dictionary<string, string>
            {
                { "geoid", _countryIso },
                { "sr", _monitorResolution },
                { "cd3", _appVersion },
                { "cd7", _experimentHeader },
                { "cd13", isWithAddressInformation ? _vpnHostname : null },
                { "cd14", isWithAddressInformation ? _vpnIpAddress : null },
                { "cd15", _vpnProtocol },
                { "cd22", isWithQuickAutoConnectInfo ? _autoconnectPreference : null },
                { "cd20", isWithQuickAutoConnectInfo ? _optimalLocationType : null },
                { "cd6", _isp },
                { "cd8", _city },
                { "cd1", _user.HasValue && isWithUserInfo ? _user.Value?.ExternalId : null },
                { "cd10", _user.HasValue ? _user.Value?.DaysAfterSignup.ToString(CultureInfo.InvariantCulture) : string.Empty },
                { "cd2", GetAppLanguage() },
                { "cd9", DateTime.UtcNow.ToString("O") },
                { "cd4", GetOsVersion() },
                { "cd5", isWithUserInfo ? await GetDeviceId() : null },
                { "cd28", GetProtocolPreference() },
                { "cd34", _numberOfReferralLinkCopies.ToString(CultureInfo.InvariantCulture) },
                { "cd38", _numberOfTrustedNetworks.ToString(CultureInfo.InvariantCulture) },
                { "cd40", _numberOfTicketsSent.ToString(CultureInfo.InvariantCulture) },
                { "cd41", _appsBypassVpnCount.ToString(CultureInfo.InvariantCulture) },
                { "cd42", _appsRouteViaVpnCount.ToString(CultureInfo.InvariantCulture) },
                { "cd43", _websitesBypassVpnCount.ToString(CultureInfo.InvariantCulture) },
                { "cd16", BoolToNumString(_isKillSwitchOn) },
                { "cd17", BoolToNumString(_isRestrictionModeEnabled) },
                { "cd18", BoolToNumString(_isCleanWebOn) },
                { "cd19", BoolToNumString(_isConnectionViaOptimal) },
                { "cd21", BoolToNumString(_isAutoconnectOn) },
                { "cd23", BoolToNumString(_isAppsBypassVpn) },
                { "cd24", BoolToNumString(_isAppsRouteViaVpn) },
                { "cd25", BoolToNumString(_isWebsitesBypassVpn) },
                { "cd27", BoolToNumString(_isVisibleOnLocalNetwork) },
                { "cd29", "1" },
                { "cd30", BoolToNumString(_isCrashReportingOn) },
                { "cd32", BoolToNumString(_isDarkModeOn) },
                { "cd37", BoolToNumString(_isStartWithOs) },
                { "cd46", BoolToNumString(_isRealtimeEnabled) },
                { "cd47", BoolToNumString(_anyScheduledScansEnabled) },
                { "cd54", BoolToNumString(_restrictedModeState.IsRestricted) },
                { "cd57", BoolToNumString(_isIpRotatorEnabled) },
                { "cd60", isWithAddressInformation ? _exitHostname : null },
                { "cd65", BoolToNumString(_isMultiHopConnection) },
                { "cd66", BoolToNumString(_isWebcamProtectionOn) },
                { "cd69", BoolToNumString(_isDedicatedIpConnection) },
                { "cd79", BoolToNumString(_isNetProtectionEnabled) },
                { "cd11", _countryName },
                { CustomDimensionKey.AnonymousDedicatedIp, BoolToNumString(_isDedicatedIpAnonymousDimension) },
                { CustomDimensionKey.OsName, _osName },
                { CustomDimensionKey.TimeZone, _timeZone },
                { CustomDimensionKey.DeviceRegion, _deviceRegion },
                { CustomDimensionKey.DeviceManufacturer, _deviceManufacturer },
                { CustomDimensionKey.DeviceModel, _deviceModel },
                { CustomDimensionKey.WebContentBlocker, BoolToNumString(_isWebContentBlockerOn) },
            };

            // Removes both null and empty strings. For example, an empty experiment list gives ""
            // for cd7, and that key does not appear in the result.
            return dimensions
                .Where(kv => !string.IsNullOrEmpty(kv.Value))
                .ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        /// <summary>
        /// Returns the snapshot saved on the last Disconnected event and clears it. A second call
        /// returns null until another disconnect saves a new one.
        /// </summary>
        public Dictionary<string, string> GetDisconnectState()
        {
            var returnValue = _disconnectState;
            _disconnectState = null;
            return returnValue;
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            VpnState state = message.State;

            // Disconnecting states are ignored, so the values from the connected session stay in
            // place until the Disconnected event arrives.
            if (state.IsDisconnecting())
            {
                return;
            }

            // Any state other than Disconnected, including Connecting, counts as connected for the
            // multi-hop values.
            SetMultiHopCustomDimensions(state != VpnState.Disconnected, message.Location);
            // This must run before the hostname and protocol updates only in the sense that it
            // changes the dedicated IP fields that the disconnect snapshot below reads.
            SetDedicatedIpCustomDimensions(state, message.Location);

            _isConnectionViaOptimal = message.Location is { HasValue: true, Value.IsOptimal: true };
            _vpnHostname = FormatVpnHostname(message.Location);
            SetVpnProtocol(message, state);

            // The snapshot is taken after every field has been updated for this event. As a result
            // it already has the multi-hop value cleared and the dedicated IP flag moved from true
            // to false, while the hostname, protocol and address information are kept.
            if (_shouldStoreDisconnectState && message.State == VpnState.Disconnected)
            {
                _disconnectState = await GetCustomDimensions(isWithAddressInformation: true,
                    isWithUserInfo: false,
                    isWithQuickAutoConnectInfo: true);
            }
        }

        public Task HandleAsync(CleanWebChanged message, CancellationToken cancellationToken)
        {
            _isCleanWebOn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(CrashReportingChanged message, CancellationToken cancellationToken)
        {
            _isCrashReportingOn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
        {
            _isDarkModeOn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(AutoConnectStatusChanged message, CancellationToken cancellationToken)
        {
            _isAutoconnectOn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(AutoConnectLocationChanged message, CancellationToken cancellationToken)
        {
            _autoconnectPreference = FormatAutoconnectPreference(message.NewLocation);
            return Task.CompletedTask;
        }

        /// <summary>
        /// A secured connection keeps the VPN IP and takes the country code from stored data. It
        /// leaves ISP and city at their last unsecured values. An unsecured update sets the IP to
        /// empty, which drops cd14, and takes ISP, city and country from the info.
        /// </summary>
        public async Task UpdateExternalUserData(ExternalUserDataInfo info)
        {
            _vpnIpAddress = info.Secured ? info.Ip : string.Empty;
            var data = await _externalUserDataRepository.GetUnsecuredExternalUserData();
            // The country name always comes from storage, whichever branch runs below.
            _countryName = data?.Country;
            if (info.Secured)
            {
                _countryIso = data?.CountryCode;
            }
            else
            {
                _isp = info.Isp;
                _city = info.City;
                _countryIso = info.CountryCode;
            }
        }

        public void UpdateRestrictionModeStatus(bool isOn)
        {
            _isRestrictionModeEnabled = isOn;
        }

        public void UpdateOptimalLocationType(OptimalLocationType type)
        {
            _optimalLocationType = type.ToString();
        }

        public Task HandleAsync(AppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
        {
            _isAppsBypassVpn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(ReverseAppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
        {
            _isAppsRouteViaVpn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(WebsitesSplitTunnelStatusChanged message, CancellationToken cancellationToken)
        {
            _isWebsitesBypassVpn = message.IsOn;
            return Task.CompletedTask;
        }

        public Task HandleAsync(SplitTunneledAppsChanged message, CancellationToken cancellationToken)
        {
            _appsBypassVpnCount = message.SplitTunneledApps.Count;
            return Task.CompletedTask;
        }

        public Task HandleAsync(ReverseSplitTunneledAppsChanged message, CancellationToken cancellationToken)
        {
            _appsRouteViaVpnCount = message.SplitTunneledApps.Count;
            return Task.CompletedTask;
        }

        public Task HandleAsync(SplitTunneledWebsitesChanged message, CancellationToken cancellationToken)
        {
            _websitesBypassVpnCount = message.Domains.Count;
            return Task.CompletedTask;
        }

        public void UpdateProtocol(VpnProtocol protocol)
        {
            _protocolPreference = protocol;
        }

        public bool UpdateLocalNetworkVisibility(bool isVisible)
        {
            // Returns the value it assigns, so callers get back the visibility they passed in.
            return _isVisibleOnLocalNetwork = isVisible;
        }

        public void UpdateStartWithOs(bool isOn)
        {
            _isStartWithOs = isOn;
        }

        public void UpdateNumberOfReferralLinkCopies(int times)
        {
            _numberOfReferralLinkCopies = times;
        }

        public void UpdateTrustedNetworksCount(int count)
        {
            _numberOfTrustedNetworks = count;
        }

        public void UpdateNumberOfTicketsSent(int count)
        {
            _numberOfTicketsSent = count;
        }

        public void UpdateUser(User user)
        {
            // Relies on a conversion from User to Option<User>. ClearUser below resets the field
            // to None.
            _user = user;
        }

        public void ClearUser()
        {
            _user = Option<User>.None;
        }

        public void UpdateKillSwitchStatus(bool isOn)
        {
            _isKillSwitchOn = isOn;
        }

        public void UpdateIpRotatorStatus(bool isOn)
        {
            _isIpRotatorEnabled = isOn;
        }

        /// <summary>
        /// The experiments are joined as "name:variant" pairs separated by semicolons. For example,
        /// experiments A with variant B and C with variant D give "A:B;C:D".
        /// </summary>
        public void UpdateExperiments(IReadOnlyList<Experiment> experiments)
        {
            _experimentHeader = string.Join(";", experiments.Select(x => $"{x.ExperimentName}:{x.Variant}"));
            // This flag switches on disconnect snapshots in the VpnStateChanged handler.
            _shouldStoreDisconnectState = experiments.HasBVariantOf("feature_connection_rating");
        }

        public void UpdateMultiHopCustomDimensions(object location, MultiHopState mhState)
        {
            // Gives null, which means not connected, unless the state is connected and the object
            // is a MultiHopLocation. Any other object type also yields null.
            string locationName = mhState != MultiHopState.NotConnected && location is MultiHopLocation multiHopLocation ? multiHopLocation.ConnectionName : null;
            SetMultiHopCustomDimensions(locationName);
        }

        /// <summary>
        /// Each lookup below catches and logs its own failure except the region lookup. A failed
        /// lookup leaves its field null, so the value is dropped from snapshots.
        /// </summary>
        public void Initialize()
        {
            GetOsName();
            GetDeviceInfo();
            GetTimeZoneInIanaFormat();
            GetDeviceRegionInIso3166Format();
        }

        public Task HandleAsync(DedicatedIpStatusChanged message, CancellationToken cancellationToken)
        {
            // A first anonymous use counts as anonymous too.
            _isDedicatedIpAnonymous = message.Status is DedicatedIpStatuses.AnonymousReady or DedicatedIpStatuses.AnonymousReadyFirstTime;
            // Only the stored status changes here. The anonymous dimension reads it on the next
            // VpnStateChanged.
            return Task.CompletedTask;
        }

        public Task HandleAsync(WebContentBlockerStateChanged message, CancellationToken cancellationToken)
        {
            _isWebContentBlockerOn = message.IsEnabled;
            return Task.CompletedTask;
        }

        private void GetDeviceRegionInIso3166Format()
        {
            // Uses the two-letter ISO 3166 code of the current Windows region setting.
            _deviceRegion = RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        private void GetTimeZoneInIanaFormat()
        {
            try
            {
                // Converts the Windows time zone id to its IANA name. If the id cannot be mapped,
                // the exception is logged and _timeZone stays null.
                _timeZone = TZConvert.WindowsToIana(TimeZoneInfo.Local.Id);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to get time zone");
            }
        }

        /// <summary>
        /// When the preference is Automatic, "#auto" is added. For example, if the current
        /// protocol's lowercased name is p, the value becomes "p#auto". While connecting with an
        /// Automatic preference the value is just "#auto", because the negotiated protocol is not
        /// known yet.
        /// </summary>
        private void SetVpnProtocol(VpnStateChanged message, VpnState state)
        {
            _vpnProtocol = NormalizeProtocolString(message.CurrentProtocol);

            if (state == VpnState.Connecting && _protocolPreference == VpnProtocol.Automatic)
            {
                _vpnProtocol = "#auto";

                return;
            }

            if (_protocolPreference == VpnProtocol.Automatic)
            {
                _vpnProtocol += "#auto";
            }
        }

        /// <summary>
        /// With a transit location, the transit hop's name is reported instead of the location's
        /// own name. Optimal locations get their type added by GetOptimalConnectionHostName.
        /// </summary>
        private static string FormatVpnHostname(Option<Location> location)
        {
            if (!location.HasValue)
            {
                return string.Empty;
            }

            Location value = location.Value;
            if (!value.TransitLocation.HasValue)
            {
                return value.IsOptimal ? GetOptimalConnectionHostName(value.ConnectionName, value.OptimalType) : value.ConnectionName;
            }

            MultiHopLocation transitLocation = value.TransitLocation.Value;
            return transitLocation.IsOptimal
                ? GetOptimalConnectionHostName(transitLocation.ConnectionName, transitLocation.OptimalType)
                : transitLocation.ConnectionName;
        }

        /// <summary>
        /// A connection name that starts with "OptimalConnection" is replaced entirely, giving "#"
        /// plus the lowercased type name. Any other name keeps its text, as in "Name#type".
        /// </summary>
        private static string GetOptimalConnectionHostName(string connectionName, OptimalLocationType optimalLocationType)
        {
            string optimalLocationTypeString = optimalLocationType.ToString().ToLower(CultureInfo.InvariantCulture);
            if (!connectionName.StartsWith("OptimalConnection", StringComparison.OrdinalIgnoreCase))
            {
                return $"{connectionName}#{optimalLocationTypeString}";
            }

            return $"#{optimalLocationTypeString}";
        }

        /// <summary>
        /// Unlike the hostname, this keeps the optimal type name as written, without lowercasing,
        /// and adds no "#" prefix.
        /// </summary>
        private static string FormatAutoconnectPreference(Location location)
        {
            return location.IsOptimal ? location.OptimalType.ToString() : location.ConnectionName;
        }

        /// <summary>
        /// Automatic is reported as "auto" here. The live protocol value in SetVpnProtocol uses
        /// "#auto" instead.
        /// </summary>
        private string GetProtocolPreference()
        {
            if (_protocolPreference == VpnProtocol.Automatic)
            {
                return "auto";
            }

            return NormalizeProtocolString(_protocolPreference);
        }

        private static string NormalizeProtocolString(VpnProtocol protocol)
        {
            // Uses lowercase invariant text and maps any dotless 'ı' to 'i'.
            return protocol.ToString().ToLower(CultureInfo.InvariantCulture).Replace('ı', 'i');
        }

        private async Task<string> GetDeviceId()
        {
            return await _deviceInfoProvider.GetDeviceId();
        }

        private string GetOsVersion()
        {
            // Caches the Windows version on first use. An empty result is not cached, so the
            // provider is asked again on the next snapshot.
            return _osVersion = string.IsNullOrEmpty(_osVersion) ? _windowsVersionProvider.GetCurrentWindowsVersion() : _osVersion;
        }

        private void GetOsName()
        {
            try
            {
                _osName = _deviceService.GetOsName();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to get OS name");
            }
        }

        private void GetDeviceInfo()
        {
            try
            {
                (_deviceManufacturer, _deviceModel) = _deviceService.GetDeviceInfo();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to get Device info");
            }
        }

        /// <summary>
        /// Takes a nullable argument so tri-state fields map to null. Plain bools convert
        /// implicitly and always give "1" or "0".
        /// </summary>
        private static string BoolToNumString(bool? value)
        {
            if (!value.HasValue)
            {
                return null;
            }

            return value.Value ? "1" : "0";
        }

        /// <summary>
        /// Both handlers are async lambdas on events, so their awaits finish after the event has
        /// returned. A snapshot taken in between may still show older values.
        /// </summary>
        private void SubscribeToEvents()
        {
            _messageBridgeClient.MessagePublished += async (_, message) =>
            {
                switch (message)
                {
                    case ScanScheduleUpdated:
                    case ScheduledScanDeleted:
                        (await _scheduledScanClient.AreAllScheduledScansDisabled()).OnSuccess(result =>
                        {
                            _anyScheduledScansEnabled = !result;
                        });

                        break;
                    case RealtimeProtectionChanged realtimeProtectionChanged:
                        _isRealtimeEnabled = realtimeProtectionChanged.Status == Calvelix.AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.On;
                        break;
                    case WebcamProtectionStateChanged webcamProtectionChanged:
                        _isWebcamProtectionOn = webcamProtectionChanged.IsOn;
                        break;
                    case NetProtectionChanged netProtectionChanged:
                        _isNetProtectionEnabled = netProtectionChanged.Status == Calvelix.AntivirusService.Contracts.NetProtection.Models.NetProtectionStatus.On;
                        break;
                    // A finished installation marks webcam protection as present but off. That
                    // changes the field from null, which means not installed and is dropped, to
                    // false, which is reported as "0".
                    case WebcamProtectionInstallationFinished installationFinishedResultChanged:
                        if (installationFinishedResultChanged.Status == Calvelix.AntivirusService.Contracts.WebcamProtection.Models.WebcamProtectionStatus.ReadyToBeUsed)
                        {
                            _isWebcamProtectionOn = false;
                        }

                        break;
                }
            };
            _antivirusConnectionManager.ConnectionStatusChanged += async (_, isAvailable) =>
            {
                // Losing the antivirus connection resets only realtime and scheduled-scan state.
                // Webcam and net protection keep their last values.
                if (!isAvailable)
                {
                    _isRealtimeEnabled = false;
                    _anyScheduledScansEnabled = false;
                    return;
                }

                (await _realtimeProtectionClient.GetRealtimeProtectionStatus()).OnSuccess(result =>
                {
                    _isRealtimeEnabled = result == Calvelix.AntivirusService.Contracts.RealtimeProtection.Models.RealtimeProtectionStatus.On;
                });

                (await _scheduledScanClient.AreAllScheduledScansDisabled()).OnSuccess(result =>
                {
                    _anyScheduledScansEnabled = !result;
                });

                // If setup is not ReadyToBeUsed, the field becomes null and the key is dropped.
                // Otherwise it takes the IsOn result's ValueOrDefault.
                _isWebcamProtectionOn = (await _webcamProtectionClient.GetWebcamProtectionSetupStatus()).ValueOrDefault == Calvelix.AntivirusService.Contracts.WebcamProtection.Models.WebcamProtectionStatus.ReadyToBeUsed
                    ? (await _webcamProtectionClient.IsWebcamProtectionOn()).ValueOrDefault
                    : null;

                _isNetProtectionEnabled = await GetNetProtectionStatus();
            };
        }

        /// <summary>
        /// Returns null when net protection is not initialized or the initialization check fails.
        /// When it is initialized, the status is compared to On, and a failed status read gives
        /// false.
        /// </summary>
        private async Task<bool?> GetNetProtectionStatus()
        {
            return !(await _netProtectionClient.IsInitialized()).GetValueOrDefault(false)
                ? null
                : (await _netProtectionClient.GetStatus())
                .Map(x => x == Calvelix.AntivirusService.Contracts.NetProtection.Models.NetProtectionStatus.On)
                .GetValueOrDefault(false);
        }

        private async Task EnsureCountryInfoRetrievedFromStorage()
        {
            var data = await _externalUserDataRepository.GetUnsecuredExternalUserData();
            if (string.IsNullOrEmpty(_countryIso))
            {
                _countryIso = data?.CountryCode;
            }

            if (string.IsNullOrEmpty(_countryName))
            {
                _countryName = data?.Country;
            }
        }

        /// <summary>
        /// Passing null marks the state as not connected. An empty string means connected without
        /// multi-hop, and a connection name means the exit is a multi-hop location.
        /// </summary>
        private void SetMultiHopCustomDimensions(bool isConnected, Option<Location> location)
        {
            if (!isConnected)
            {
                SetMultiHopCustomDimensions(null);
                return;
            }

            bool isExitLocationTypeMultiHop = location is { HasValue: true, Value.Type: LocationType.MultiHop };
            SetMultiHopCustomDimensions(isExitLocationTypeMultiHop ? location.Value.ConnectionName : string.Empty);
        }

        private void SetMultiHopCustomDimensions(string exitLocationName)
        {
            _exitHostname = exitLocationName;
            // For example, null gives null, "" gives false, and "Exit-1" gives true.
            _isMultiHopConnection = exitLocationName is null ? null : !string.IsNullOrEmpty(exitLocationName);
        }

        /// <summary>
        /// The connection flag is updated first because the anonymity rules below read its new
        /// value.
        /// </summary>
        private void SetDedicatedIpCustomDimensions(VpnState state, Option<Location> location)
        {
            SetDedicatedIpConnection(state, location);
            SetDedicatedIpAnonimity(_isDedicatedIpConnection, _isDedicatedIpAnonymousDimension, _isDedicatedIpAnonymous, state);
        }

        private void SetDedicatedIpAnonimity(
            bool? isDedicatedIpConnectionValue,
            bool? currentIsDedicatedIpAnonymousDimension,
            bool isDedicatedIpAnonymous,
            VpnState vpnState)
        {
            // && binds tighter than ||, so the first test means either a non-dedicated connection
            // that is not disconnected, or no dedicated state at all. Both cases clear the
            // dimension.
            if (isDedicatedIpConnectionValue == false && vpnState != VpnState.Disconnected || !isDedicatedIpConnectionValue.HasValue)
            {
                _isDedicatedIpAnonymousDimension = null;
            }
            else if (isDedicatedIpConnectionValue == false && currentIsDedicatedIpAnonymousDimension == true && isDedicatedIpAnonymous && vpnState == VpnState.Disconnected)
            {
                _isDedicatedIpAnonymousDimension = false;
            }
            else if (vpnState != VpnState.Disconnected && isDedicatedIpAnonymous)
            {
                _isDedicatedIpAnonymousDimension = true;
            }
            else if (!isDedicatedIpAnonymous && vpnState != VpnState.Disconnected)
            {
                _isDedicatedIpAnonymousDimension = false;
            }
        }

        /// <summary>
        /// Trace: connecting to a dedicated IP gives true. The first Disconnected then gives false,
        /// and a second Disconnected gives null. A location that is present and not a dedicated IP
        /// gives false. A state with no location and no prior flag leaves the value unchanged.
        /// </summary>
        private void SetDedicatedIpConnection(VpnState state, Option<Location> location)
        {
            if (_isDedicatedIpConnection == false && state == VpnState.Disconnected)
            {
                _isDedicatedIpConnection = null;
            }
            else if (_isDedicatedIpConnection == true && state == VpnState.Disconnected)
            {
                _isDedicatedIpConnection = false;
            }
            else if (location is { HasValue: true, Value.Type: not LocationType.DedicatedIp })
            {
                _isDedicatedIpConnection = false;
            }
            else if (location is { HasValue: true, Value.Type: LocationType.DedicatedIp })
            {
                _isDedicatedIpConnection = true;
            }
        }

        private static string GetAppLanguage()
        {
            // Maps the current UI culture to the language code format used for translations.
            return CultureInfoMapper.MapToCrowdinLanguageFormat(CultureInfo.CurrentUICulture);
        }
    }
}
