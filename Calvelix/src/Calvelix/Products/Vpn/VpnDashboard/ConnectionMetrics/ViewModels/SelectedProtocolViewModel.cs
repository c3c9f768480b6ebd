/*
 * Holds the protocol label shown in the connection metrics and keeps it in step with settings,
 * connection state, language and the post-quantum flag. Initialization builds the model from the
 * stored protocol, and protocol-change and connect events rebuild it. When the model is Automatic,
 * its label is rewritten to the protocol the connection manager reports in use. The post-quantum
 * flag is cached here and cleared on every Connecting event. A WireGuard model is rebuilt with
 * that flag so its name can carry the quantum-safe suffix. The label is never visible in the tray
 * menu.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.ServiceContracts.VpnConnection.Events;
using Calvelix.Settings;
using Calvelix.Settings.Protocols;
using Calvelix.Application.Resources;

namespace Calvelix.Products.Vpn.VpnDashboard.ConnectionMetrics.ViewModels
{
    public class SelectedProtocolViewModel : AppScreen, IHandle<LanguageChanged>, IHandle<PauseVpnState>, IHandle<PostQuantumStateChanged>,
        IHandle<VpnStateChanged>, IHandle<VpnProtocolChanged>
    {
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IProtocolUiModelFactory _protocolUiModelFactory;
        private readonly ISettingsStorage _settingsStorage;
        /// <summary>
        /// Set once at construction. When it is true, the visibility flag is always false.
        /// </summary>
        private readonly bool _isTrayMenu;
        private ProtocolUiModel _selectedProtocol;
        /// <summary>
        /// The last post-quantum state received. Incoming messages are compared with it, so a
        /// repeated value is ignored.
        /// </summary>
        private bool _isPostQuantumSecureEnabled;

        public SelectedProtocolViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IProtocolUiModelFactory protocolUiModelFactory,
            IVpnConnectionManager vpnConnectionManager,
            ISettingsStorage settingsStorage,
            bool isTrayMenu = false)
            : base(eventAggregator, analyticsController)
        {
            _protocolUiModelFactory = protocolUiModelFactory;
            _vpnConnectionManager = vpnConnectionManager;
            _settingsStorage = settingsStorage;
            _isTrayMenu = isTrayMenu;
        }


        public ProtocolUiModel SelectedProtocol
        {
            get => _selectedProtocol;
            set => Set(ref _selectedProtocol, value);
        }

        public bool IsSelectedProtocolVisible => _isTrayMenu == false &&
                                                 _vpnConnectionManager.PauseVpnState == PauseStates.Disabled &&
                                                 _vpnConnectionManager.VpnState == VpnState.Connected;

        public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            LocalizeSelectedProtocol();

            // LocalizeSelectedProtocol only relabels Automatic models, so a directly chosen
            // WireGuard model is rebuilt and localized again here to keep its suffix.
            if (SelectedProtocol.Protocol == VpnProtocol.WireGuard && _isPostQuantumSecureEnabled)
            {
                AppendPostQuantumTranslationToWireGuard(true);
            }

            return Task.CompletedTask;
        }

        public Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
        {
            NotifyOfPropertyChange(nameof(IsSelectedProtocolVisible));
            return Task.CompletedTask;
        }

        public Task HandleAsync(PostQuantumStateChanged message, CancellationToken cancellationToken)
        {
            if (message.IsPostQuantumSecureEnabled == _isPostQuantumSecureEnabled)
            {
                return Task.CompletedTask;
            }

            _isPostQuantumSecureEnabled = message.IsPostQuantumSecureEnabled;
            // For Automatic, LocalizeSelectedProtocol builds the suffix from the cached flag, so a
            // relabel is enough. Otherwise only a WireGuard model is rebuilt.
            if (SelectedProtocol?.Protocol == VpnProtocol.Automatic)
            {
                LocalizeSelectedProtocol();
                return Task.CompletedTask;
            }

            AppendPostQuantumTranslationToWireGuard(message.IsPostQuantumSecureEnabled);
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnProtocolChanged message, CancellationToken cancellationToken)
        {
            // Passing the cached flag lets a switch to WireGuard keep the quantum-safe suffix
            // without waiting for another post-quantum event.
            SelectedProtocol = CreateProtocolUiModel(message.Protocol, _isPostQuantumSecureEnabled);
            LocalizeSelectedProtocol();
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                case VpnState.Connected:
                    // Keeps an existing Automatic model across connects and rebuilds only when
                    // there is no model or a fixed protocol differs from the one now in use. For
                    // example, a stored WireGuard model connected over OpenVpnUdp is replaced. The
                    // rebuilt model gets no post-quantum flag.
                    if (SelectedProtocol is null ||
                        (SelectedProtocol.Protocol != VpnProtocol.Automatic && SelectedProtocol.Protocol != message.CurrentProtocol))
                    {
                        SelectedProtocol = CreateProtocolUiModel(message.CurrentProtocol);
                    }
                    LocalizeSelectedProtocol();
                    break;
                case VpnState.Connecting:
                    // Each new connection attempt starts without the suffix; a later
                    // PostQuantumStateChanged adds it back if enabled.
                    _isPostQuantumSecureEnabled = false;
                    AppendPostQuantumTranslationToWireGuard(false);
                    break;
            }
            NotifyOfPropertyChange(nameof(IsSelectedProtocolVisible));
            return Task.CompletedTask;
        }

        internal override async Task InitializeAsync()
        {
            var vpnProtocol = await _settingsStorage.GetVpnProtocol();
            SelectedProtocol = CreateProtocolUiModel(vpnProtocol);
            LocalizeSelectedProtocol();
            NotifyOfPropertyChange(nameof(IsSelectedProtocolVisible));
        }

        /// <summary>
        /// Always passes true as the factory's second argument. The third argument is the
        /// post-quantum flag, false unless given.
        /// </summary>
        private ProtocolUiModel CreateProtocolUiModel(VpnProtocol protocol, bool isPostQuantumManualyEnabled = false)
        {
            return _protocolUiModelFactory.Create(protocol, true, isPostQuantumManualyEnabled);
        }

        /// <summary>
        /// Only an Automatic model is relabelled, using the protocol the manager reports as
        /// current, and any other reported protocol leaves the name as built. WireGuard gets the
        /// quantum-safe text, after a space, when the cached flag is set.
        /// </summary>
        private void LocalizeSelectedProtocol()
        {
            if (SelectedProtocol.Protocol != VpnProtocol.Automatic)
            {
                return;
            }

            switch (_vpnConnectionManager.GetCurrentVpnProtocol())
            {
                case VpnProtocol.OpenVpnTcp:
                    SelectedProtocol.ProtocolName.TranslateWithArgs(UntranslatableTexts.ConnectionMetrics_OpenVpn_Tcp);
                    break;
                case VpnProtocol.OpenVpnUdp:
                    SelectedProtocol.ProtocolName.TranslateWithArgs(UntranslatableTexts.ConnectionMetrics_OpenVpn_Udp);
                    break;
                case VpnProtocol.WireGuard:
                    SelectedProtocol.ProtocolName.TranslateWithArgs(_isPostQuantumSecureEnabled ?
                        UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_WireGuard + " " + Texts.WireGuardQuantumSafe :
                        UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_WireGuard);
                    break;
            }
        }

        /// <summary>
        /// Replaces the model instead of changing it, so bindings see a new SelectedProtocol. A
        /// non-WireGuard model, or no model, is left as it is.
        /// </summary>
        private void AppendPostQuantumTranslationToWireGuard(bool enable)
        {
            if (SelectedProtocol?.Protocol is not VpnProtocol.WireGuard)
            {
                return;
            }

            SelectedProtocol = CreateProtocolUiModel(VpnProtocol.WireGuard, enable);
            SelectedProtocol?.Localize();
        }

        /// <summary>
        /// Creation delegate that takes only the tray-menu flag, which defaults to false.
        /// </summary>
        public delegate SelectedProtocolViewModel Factory(bool isTrayMenu = false);
    }
}
