/*
 * Tracks whether the user is restricted, whether the default domain is blocked and which VPN ports
 * are blocked, and masks these flags with the no-borders switch. Initialize loads the saved
 * settings, user data and port data. After that, Caliburn.Micro messages about VPN state, ports,
 * user data, domain availability, experiments and the no-borders toggle update the backing fields.
 * Most setters do nothing on an unchanged value. Otherwise they recompute the derived flags
 * IsRestrictedOrAreAllPortsBlocked and ShouldDecryptLocationEntries and raise .NET events. The
 * restriction, domain and default-port getters read false while IsNoBordersEnabled is false, but
 * their backing fields keep their values, so the flags reappear when no-borders is turned back on.
 */
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Ports;
using Calvelix.Domain.Ports.Events;
using Calvelix.Domain.Resiliency.Models;
using Calvelix.Domain.Resiliency.Options;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.RestrictionsData;
using Calvelix.Persistence.Contracts.UserData;

#nullable enable

namespace Calvelix.Domain.Resiliency;

public class RestrictedModeState : IRestrictedModeState,
    IInitialization,
    IHandle<VpnStateChanged>,
    IHandle<PortStatusChanged>,
    IHandle<ExternalUserDataChanged>,
    IHandle<DefaultDomainAvailabilityChanged>,
    IHandle<ExperimentsChanged>,
    IHandle<OnNoBordersStatusChanged>
{
    private readonly IRestrictedModeSettings _restrictedModeSettings;
    private readonly IUnsecuredExternalUserDataRepository _unsecuredExternalUserDataRepository;
    private readonly IPortsDataRepository _portsDataRepository;
    private readonly IExperimentService _experimentService;
    /// <summary>
    /// Comes from the testing option in RestrictedModeOptions; when true, the domain counts as
    /// blocked whatever the availability messages say.
    /// </summary>
    private readonly bool _isDefaultDomainBlockedByConfig;

    private bool _isNoBordersEnabled;
    private bool _isWireguardPortBlocked;
    private bool _isOpenVpnUdpPortBlocked;
    private bool _isOpenVpnTcpPortBlocked;
    private bool _isDefaultDomainBlocked;
    private bool _isRestricted;
    /// <summary>
    /// Holds the unmasked value of the combined restricted-or-ports flag; the public getter adds
    /// the no-borders mask.
    /// </summary>
    private bool _isRestrictedOrArePortsBlockedOld;
    private bool _shouldDecryptLocationEntries;
    private bool _isNoBordersEnabledByExperiment;
    /// <summary>
    /// Starts as Disconnected and never takes a disconnecting state; the ExternalUserDataChanged
    /// guard reads it.
    /// </summary>
    private VpnState _currentVpnState = VpnState.Disconnected;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public RestrictedModeState(
        RestrictedModeOptions options,
        IRestrictedModeSettings restrictedModeSettings,
        IUnsecuredExternalUserDataRepository unsecuredExternalUserDataRepository,
        IPortsDataRepository portsDataRepository,
        IExperimentService experimentService)
    {
        _restrictedModeSettings = restrictedModeSettings;
        _experimentService = experimentService;
        _unsecuredExternalUserDataRepository = unsecuredExternalUserDataRepository;
        _portsDataRepository = portsDataRepository;

        _isDefaultDomainBlockedByConfig = options.IsDefaultDomainBlockedForTestingPurpose;
        _logger.Info($"Restricted mode state initializated. IsDefaultDomainBlockedByConfig is {_isDefaultDomainBlockedByConfig}");
    }

    public event EventHandler<bool>? IsRestrictedOrAreAllPortsBlockedChanged;
    public event EventHandler<IRestrictedModeState>? RestrictedModeStateChanged;
    public event EventHandler<bool>? ShouldDecryptLocationEntriesChanged;

    public bool IsRestrictedOrAreAllPortsBlocked
    {
        // Masked by IsNoBordersEnabled, while the setter and the event work on the stored,
        // unmasked value.
        get => _isRestrictedOrArePortsBlockedOld && IsNoBordersEnabled;
        set
        {
            if (_isRestrictedOrArePortsBlockedOld == value)
            {
                return;
            }

            _isRestrictedOrArePortsBlockedOld = value;
            _logger.Info($"{nameof(IsRestrictedOrAreAllPortsBlocked)} updated to {_isRestrictedOrArePortsBlockedOld}");
            // Recomputed here because ShouldDecryptLocationEntries depends on IsRestricted, which
            // may have changed together with this flag.
            SetShouldDecryptLocationEntries();

            // The event argument is the stored value, so it can be true while the getter reads
            // false because no-borders is off.
            IsRestrictedOrAreAllPortsBlockedChanged?.Invoke(this, _isRestrictedOrArePortsBlockedOld);
        }
    }

    private bool ShouldDecryptLocationEntries
    {
        get => _shouldDecryptLocationEntries;
        set
        {
            if (_shouldDecryptLocationEntries == value)
            {
                return;
            }

            _shouldDecryptLocationEntries = value;
            _logger.Info($"{nameof(ShouldDecryptLocationEntries)} updated to {_shouldDecryptLocationEntries}");

            ShouldDecryptLocationEntriesChanged?.Invoke(this, _shouldDecryptLocationEntries);
        }
    }

    /// <summary>
    /// Written only by SetPorts; it feeds Is443PortBlocked and, unlike the default-port flags, is
    /// not masked by no-borders.
    /// </summary>
    private bool IsOpenVpnTcpAlternativePort1Blocked { get; set; }

    private bool IsOpenVpnTcpAlternativePort2Blocked { get; set; }

    public Task HandleAsync(DefaultDomainAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // When the config forces the domain to be blocked, availability messages are ignored; the
        // IsDefaultDomainBlocked getter ORs in the config flag anyway.
        if (_isDefaultDomainBlockedByConfig)
        {
            return Task.CompletedTask;
        }

        IsDefaultDomainBlocked = !message.IsDefaultDomainAvailable;
        return Task.CompletedTask;
    }

    public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        // Set through a private setter that raises no event, before the no-borders experiment,
        // whose setter may raise RestrictedModeStateChanged.
        ArePortsBlockedByExperiment = message.Experiments.HasBVariantOf(ExperimentNames.FeatureForceObfuscated);
        _logger.Info($"Restricted mode state changed. Details: {nameof(ArePortsBlockedByExperiment)} updated to {ArePortsBlockedByExperiment}");
        // No-borders stays allowed unless the B variant of the disabling experiment is active.
        IsNoBordersEnabledByExperiment = !message.Experiments.HasBVariantOf(ExperimentNames.FeatureDisableNoBorders);
        _logger.Info($"Restricted mode state changed. Details: {nameof(IsNoBordersEnabledByExperiment)} updated to {IsNoBordersEnabledByExperiment}");

        return Task.CompletedTask;
    }

    public Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        // Once the user is restricted while the VPN is disconnected, incoming user data cannot
        // clear the flag. IsRestricted is masked, so this guard does not apply while no-borders is
        // off.
        if (IsRestricted && _currentVpnState == VpnState.Disconnected)
        {
            return Task.CompletedTask;
        }

        IsRestricted = message.IsRestricted;
        return Task.CompletedTask;
    }

    public Task HandleAsync(OnNoBordersStatusChanged message, CancellationToken cancellationToken)
    {
        IsNoBordersEnabled = message.IsOn;

        return Task.CompletedTask;
    }

    public Task HandleAsync(PortStatusChanged message, CancellationToken cancellationToken)
    {
        SetPorts(message.Statuses);

        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Disconnecting states are skipped, so _currentVpnState keeps the last connected or
        // disconnected state.
        if (!message.State.IsDisconnecting())
        {
            _currentVpnState = message.State;
        }

        return Task.CompletedTask;
    }

    public async Task Initialize()
    {
        // No-borders is loaded first because IsRestricted and the port getters read it. The
        // IsRestricted setter also recomputes the combined flag from these values.
        await OnInitializeFetchIsNoBorderEnabled();
        await OnInitializeFetchIsRestricted();
        await OnInitializeFetchArePortsBlocked();
    }

    public bool IsNoBordersEnabled
    {
        // Both the user setting and the experiment must allow no-borders; for example, setting on
        // and experiment off reads false.
        get => _isNoBordersEnabled && IsNoBordersEnabledByExperiment;
        set
        {
            if (_isNoBordersEnabled == value)
            {
                return;
            }

            _isNoBordersEnabled = value;
            // Changing this does not recompute the derived flags, so
            // IsRestrictedOrAreAllPortsBlocked keeps its stored value until the next restriction
            // or port update.
            RaiseRestrictedModeStateChangedEvent($"{nameof(IsNoBordersEnabled)} updated to {_isNoBordersEnabled}");
        }
    }

    public bool IsDefaultDomainBlocked
    {
        get => (_isDefaultDomainBlocked || _isDefaultDomainBlockedByConfig) && IsNoBordersEnabled;
        set
        {
            if (_isDefaultDomainBlocked == value)
            {
                return;
            }

            _isDefaultDomainBlocked = value;
            // The combined restricted-or-ports flag does not depend on the domain, so only the
            // decrypt flag is recomputed here.
            SetShouldDecryptLocationEntries();
            RaiseRestrictedModeStateChangedEvent($"{nameof(IsDefaultDomainBlocked)} updated to {_isDefaultDomainBlocked}");
        }
    }

    public bool IsRestricted
    {
        get => _isRestricted && IsNoBordersEnabled;
        set
        {
            if (_isRestricted == value)
            {
                return;
            }

            _isRestricted = value;
            // The combined flag is recomputed before the decrypt flag and before the state event,
            // so listeners see consistent derived values.
            SetIsRestrictedOrAreAllPortsBlocked();
            SetShouldDecryptLocationEntries();
            RaiseRestrictedModeStateChangedEvent($"{nameof(IsRestricted)} updated to {_isRestricted}");
        }
    }

    public bool IsWireGuardPortBlocked
    {
        get => _isWireguardPortBlocked && IsNoBordersEnabled;
        private set => _isWireguardPortBlocked = value;
    }

    public bool IsOpenVpnUdpPortBlocked
    {
        get => _isOpenVpnUdpPortBlocked && IsNoBordersEnabled;
        private set => _isOpenVpnUdpPortBlocked = value;
    }

    public bool IsOpenVpnTcpPortBlocked
    {
        get => _isOpenVpnTcpPortBlocked && IsNoBordersEnabled;
        private set => _isOpenVpnTcpPortBlocked = value;
    }

    public bool ArePortsBlockedByExperiment { get; private set; }

    /// <summary>
    /// True when the experiment forces blocking under no-borders, or when UDP, WireGuard and TCP
    /// are all blocked while the 443 alternative is open. With all three blocked and 443 also
    /// blocked, it reads false unless the experiment forces it.
    /// </summary>
    public bool AreAllDefaultVpnPortsBlocked => ArePortsBlockedByExperiment && IsNoBordersEnabled
                                                || IsOpenVpnUdpPortBlocked && IsWireGuardPortBlocked && IsOpenVpnTcpPortBlocked && !Is443PortBlocked;

    /// <summary>
    /// True when some, but not all, default ports are blocked; for example, only UDP blocked gives
    /// true.
    /// </summary>
    public bool ArePortsPartiallyBlocked => !AreAllDefaultVpnPortsBlocked && (IsOpenVpnTcpPortBlocked || IsOpenVpnUdpPortBlocked || IsWireGuardPortBlocked);

    public bool AreAllOpenVpnPortAlternativesBlocked => IsOpenVpnTcpAlternativePort1Blocked && IsOpenVpnTcpAlternativePort2Blocked;

    public bool IsNoBordersEnabledByExperiment
    {
        get => _isNoBordersEnabledByExperiment;
        set
        {
            if (_isNoBordersEnabledByExperiment == value)
            {
                return;
            }

            _isNoBordersEnabledByExperiment = value;
            RaiseRestrictedModeStateChangedEvent($"{nameof(IsNoBordersEnabledByExperiment)} updated to {_isNoBordersEnabledByExperiment}");
        }
    }

    /// <summary>
    /// Reads the first alternative TCP port flag and is not masked by no-borders.
    /// </summary>
    public bool Is443PortBlocked => IsOpenVpnTcpAlternativePort1Blocked;

    public bool Is80PortBlocked => IsOpenVpnTcpAlternativePort2Blocked;

    /// <summary>
    /// A snapshot of three flags, taken at call time and not updated later.
    /// </summary>
    public RestrictedModeStateModel GetState() =>
        new()
        {
            AreAllDefaultVpnPortsBlocked = AreAllDefaultVpnPortsBlocked,
            Is443PortBlocked = Is443PortBlocked,
            IsDefaultDomainBlocked = IsDefaultDomainBlocked,
        };

    private async Task OnInitializeFetchIsNoBorderEnabled()
    {
        // Writes the backing fields directly, so initialization raises no change events for
        // no-borders.
        _isNoBordersEnabled = await _restrictedModeSettings.GetIsRestrictionModeCheckEnabled();
        _isNoBordersEnabledByExperiment = await _experimentService.IsExperimentDisabled(ExperimentNames.FeatureDisableNoBorders);
        _logger.Info($"Restricted mode state initializated. NoBordersEnabled is {_isNoBordersEnabled}; NoBordersEnabledByExperiment is {_isNoBordersEnabledByExperiment}");
    }

    private async Task OnInitializeFetchIsRestricted()
    {
        var loadRestricted = await _unsecuredExternalUserDataRepository.GetUnsecuredExternalUserData();

        // With no stored user data, IsRestricted keeps its default of false.
        if (loadRestricted != null)
        {
            IsRestricted = loadRestricted.IsRestricted;
        }
    }

    private async Task OnInitializeFetchArePortsBlocked()
    {
        var portStatuses = await _portsDataRepository.GetPortsData();
        // A missing or empty port list leaves every port flag false.
        if (portStatuses == null || !portStatuses.Any())
        {
            return;
        }

        var resultPortStatuses = portStatuses
            .Select(p => new PortStatus(p.Port, p.IsOpen))
            .ToList();

        SetPorts(resultPortStatuses);
    }

    private void SetIsRestrictedOrAreAllPortsBlocked()
    {
        // Each operand is masked, so while no-borders is off this stores false.
        IsRestrictedOrAreAllPortsBlocked = IsRestricted || AreAllDefaultVpnPortsBlocked;
    }

    private void SetShouldDecryptLocationEntries()
    {
        ShouldDecryptLocationEntries = IsRestricted || IsDefaultDomainBlocked;
    }

    private void RaiseRestrictedModeStateChangedEvent(string logMessage)
    {
        _logger.Info($"Restricted mode state changed. Details: {logMessage}");
        RestrictedModeStateChanged?.Invoke(this, this);
    }

    private void SetPorts(IReadOnlyList<PortStatus> portStatuses)
    {
        // While the experiment forces the ports to count as blocked, real scan results are not
        // recorded.
        if (ArePortsBlockedByExperiment)
        {
            return;
        }

        // A report in which every listed port is closed is ignored, which keeps the previous
        // per-port flags; an empty list also passes this check and is then stopped by the change
        // test.
        if (portStatuses.All(x => !x.IsOpen))
        {
            return;
        }

        // Ports missing from the list keep their previous values, and unknown ports are skipped by
        // the switch.
        if (!HavePortStatusesChanged(portStatuses))
        {
            return;
        }

        foreach (var portStatus in portStatuses)
        {
            switch (portStatus.Port)
            {
                case PortConstants.WireGuard:
                    IsWireGuardPortBlocked = !portStatus.IsOpen;
                    break;
                case PortConstants.OpenVpnUdp:
                    IsOpenVpnUdpPortBlocked = !portStatus.IsOpen;
                    break;
                case PortConstants.OpenVpnTcp:
                    IsOpenVpnTcpPortBlocked = !portStatus.IsOpen;
                    break;
                case PortConstants.OpenVpnTcpAlternative1:
                    IsOpenVpnTcpAlternativePort1Blocked = !portStatus.IsOpen;
                    break;
                case PortConstants.OpenVpnTcpAlternative2:
                    IsOpenVpnTcpAlternativePort2Blocked = !portStatus.IsOpen;
                    break;
            }
        }

        // Recomputed once after all ports are applied, and then a single state event is raised for
        // the whole batch.
        SetIsRestrictedOrAreAllPortsBlocked();

        var logMessage = $"{nameof(IsWireGuardPortBlocked)} updated to {IsWireGuardPortBlocked}" +
                         $"| \n{nameof(IsOpenVpnUdpPortBlocked)} updated to {IsOpenVpnUdpPortBlocked}" +
                         $"|\n{nameof(IsOpenVpnTcpPortBlocked)} updated to {IsOpenVpnTcpPortBlocked}" +
                         $"|\n{nameof(IsOpenVpnTcpAlternativePort1Blocked)} updated to {IsOpenVpnTcpAlternativePort1Blocked}" +
                         $"|\n{nameof(IsOpenVpnTcpAlternativePort2Blocked)} updated to {IsOpenVpnTcpAlternativePort2Blocked}";
        RaiseRestrictedModeStateChangedEvent(logMessage);
    }

    /// <summary>
    /// True as soon as one known port differs from its current flag. The three default ports are
    /// compared through their masked getters, so while no-borders is off any closed default port
    /// counts as a change.
    /// </summary>
    private bool HavePortStatusesChanged(IReadOnlyList<PortStatus> portStatuses)
        => portStatuses.Any(portStatus => portStatus.Port switch
        {
            PortConstants.WireGuard => CheckIfPortUpdated(IsWireGuardPortBlocked, !portStatus.IsOpen),
            PortConstants.OpenVpnUdp => CheckIfPortUpdated(IsOpenVpnUdpPortBlocked, !portStatus.IsOpen),
            PortConstants.OpenVpnTcp => CheckIfPortUpdated(IsOpenVpnTcpPortBlocked, !portStatus.IsOpen),
            PortConstants.OpenVpnTcpAlternative1 => CheckIfPortUpdated(IsOpenVpnTcpAlternativePort1Blocked, !portStatus.IsOpen),
            PortConstants.OpenVpnTcpAlternative2 => CheckIfPortUpdated(IsOpenVpnTcpAlternativePort2Blocked, !portStatus.IsOpen),
            _ => false,
        });

    private static bool CheckIfPortUpdated(bool oldValue, bool newValue) => oldValue != newValue;
}
