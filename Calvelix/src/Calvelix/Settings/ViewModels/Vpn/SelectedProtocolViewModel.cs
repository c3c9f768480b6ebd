/*
 * Backs the protocol section of the VPN settings: the protocol list, the selected protocol and,
 * when Automatic is selected, a line naming the protocol of the current connection. Choosing a
 * protocol in the view does not assign the selection. Instead the setter hands the choice to
 * CheckAndSaveVpnProtocol, which saves, asks to reconnect or shows an error, depending on
 * VpnProtocolSettings.CanSave. The stored selection changes only in InitializeAsync and when a
 * VpnProtocolChanged message arrives. Port, no-borders, restricted-mode and language messages
 * re-raise the computed properties, and some of them also refresh the protocol models.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Dialogs;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Ports.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;
using Calvelix.Settings.Protocols;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Settings.ViewModels.Vpn
{
    public class SelectedProtocolViewModel : AppScreen,
        IHandle<PortStatusChanged>,
        IHandle<LanguageChanged>,
        IHandle<OnNoBordersStatusChanged>,
        IHandle<RestrictedModeStateChanged>,
        IHandle<VpnProtocolChanged>,
        IHandle<VpnStateChanged>
    {
        private readonly IRestrictedModeState _restrictedModeState;
        private readonly SettingsStorage _settingsStorage;
        private readonly ICurrentProtocolProvider _currentProtocolProvider;
        private readonly VpnProtocolSettings _vpnProtocolSettings;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly IProtocolUiModelFactory _protocolUiModelFactory;

        private List<ProtocolUiModel> _vpnProtocolList;
        /// <summary>
        /// Written only by InitializeAsync and the VpnProtocolChanged handler, never by the
        /// SelectedProtocol setter.
        /// </summary>
        private ProtocolUiModel _selectedProtocol;
        private string _currentlyConnectedTo;
        /// <summary>
        /// Protocol of the live connection, fed by VpnStateChanged and InitializeAsync. The
        /// Automatic default matches no case in LocalizeCurrentlyConnectedTo, so it yields empty
        /// text.
        /// </summary>
        private VpnProtocol _currentConnectionProtocol = VpnProtocol.Automatic;
        private VpnState _currentVpnState;
        private bool _isAutoProtocolSelected;

        public SelectedProtocolViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IRestrictedModeState restrictedModeState,
            SettingsStorage settingsStorage,
            ICurrentProtocolProvider currentProtocolProvider,
            VpnProtocolSettings vpnProtocolSettings,
            ILegacyDialogManager dialogManager,
            IVpnConnectionManager vpnConnectionManager,
            IProtocolUiModelFactory protocolUiModelFactory)
            : base(eventAggregator, analyticsController)
        {
            _restrictedModeState = restrictedModeState;
            _settingsStorage = settingsStorage;
            _currentProtocolProvider = currentProtocolProvider;
            _vpnProtocolSettings = vpnProtocolSettings;
            _dialogManager = dialogManager;
            _vpnConnectionManager = vpnConnectionManager;
            _protocolUiModelFactory = protocolUiModelFactory;
        }

        /// <summary>
        /// Both properties read the restricted mode state live and have no backing field, so the
        /// handlers below must raise their change notifications by hand.
        /// </summary>
        public bool IsBlockedPortsMode => _restrictedModeState.AreAllDefaultVpnPortsBlocked;

        public bool IsSomeProtocolsBlocked => _restrictedModeState.ArePortsPartiallyBlocked;

        public List<ProtocolUiModel> VpnProtocolList
        {
            get { return _vpnProtocolList; }
            private set { Set(ref _vpnProtocolList, value); }
        }

        public bool IsAutoProtocolSelected
        {
            get { return _isAutoProtocolSelected; }
            private set { Set(ref _isAutoProtocolSelected, value); }
        }

        public ProtocolUiModel SelectedProtocol
        {
            get => _selectedProtocol;
            set
            {
                // The value must not be null when it differs from the current selection, because
                // its Protocol is read. The save runs without being awaited and the backing field
                // is left as it was. Reading SelectedProtocol therefore still gives the old model
                // until a VpnProtocolChanged message replaces it.
                if (value != _selectedProtocol)
                {
                    CheckAndSaveVpnProtocol(value.Protocol).Forget();
                }
            }
        }

        public string CurrentlyConnectedTo
        {
            get { return _currentlyConnectedTo; }
            set { Set(ref _currentlyConnectedTo, value); }
        }

        public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
        {
            SelectedProtocol?.Localize();
            // Re-raising SelectedProtocol makes bound views re-read the relocalized text.
            NotifyOfPropertyChange(nameof(SelectedProtocol));

            LocalizeCurrentlyConnectedTo();
            return Task.CompletedTask;
        }

        public Task HandleAsync(OnNoBordersStatusChanged message, CancellationToken cancellationToken)
        {
            NotifyOfPropertyChange(nameof(IsBlockedPortsMode));
            NotifyOfPropertyChange(nameof(IsSomeProtocolsBlocked));
            // Unlike the RestrictedModeStateChanged handler, port and no-borders changes also
            // refresh every protocol model.
            RefreshUi();
            return Task.CompletedTask;
        }

        public Task HandleAsync(PortStatusChanged message, CancellationToken cancellationToken)
        {
            NotifyOfPropertyChange(nameof(IsBlockedPortsMode));
            NotifyOfPropertyChange(nameof(IsSomeProtocolsBlocked));
            RefreshUi();
            return Task.CompletedTask;
        }

        public Task HandleAsync(RestrictedModeStateChanged message, CancellationToken cancellationToken)
        {
            NotifyOfPropertyChange(nameof(IsBlockedPortsMode));
            NotifyOfPropertyChange(nameof(IsSomeProtocolsBlocked));
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnProtocolChanged message, CancellationToken cancellationToken)
        {
            // Writes the field rather than the property, because the setter would start another
            // CheckAndSaveVpnProtocol. The notification is therefore raised by hand.
            _selectedProtocol = _protocolUiModelFactory.Create(message.Protocol);
            IsAutoProtocolSelected = SelectedProtocol.Protocol == VpnProtocol.Automatic;
            NotifyOfPropertyChange(nameof(SelectedProtocol));
            return Task.CompletedTask;
        }

        public Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            _currentConnectionProtocol = message.CurrentProtocol;
            _currentVpnState = message.State;
            // Trace: with state Disconnected, Automatic selected and CurrentProtocol WireGuard,
            // the WireGuard line is shown. A Connected state, or any non-Automatic selection,
            // clears the text.
            if (_currentVpnState == VpnState.Disconnected && _selectedProtocol?.Protocol == VpnProtocol.Automatic)
            {
                LocalizeCurrentlyConnectedTo();
                return Task.CompletedTask;
            }

            CurrentlyConnectedTo = string.Empty;
            return Task.CompletedTask;
        }

        internal override async Task InitializeAsync()
        {
            // The connection protocol and the selection must be set before
            // LocalizeCurrentlyConnectedTo, which reads SelectedProtocol.Protocol.
            _currentConnectionProtocol = _currentProtocolProvider.GetCurrentVpnProtocol();
            _selectedProtocol = _protocolUiModelFactory.Create(await _settingsStorage.GetVpnProtocol());
            IsAutoProtocolSelected = SelectedProtocol.Protocol == VpnProtocol.Automatic;
            _currentVpnState = _vpnConnectionManager.VpnState;

            InitializeVpnProtocols();
            // While connected with Automatic selected, the line starts empty. It is filled only by
            // a later call, such as the Disconnected branch of the VpnStateChanged handler.
            bool isAutoAndConnected = IsAutoProtocolSelected && _vpnConnectionManager.VpnState == VpnState.Connected;
            LocalizeCurrentlyConnectedTo(isAutoAndConnected);
        }

        internal override Task ActivateAsync()
        {
            // Runs on each activation so the protocol models and the selection are re-read when
            // the screen is shown again.
            RefreshUi();
            NotifyOfPropertyChange(nameof(SelectedProtocol));
            return base.ActivateAsync();
        }

        private void InitializeVpnProtocols()
        {
            // Creates one model per VpnProtocol value, Automatic included, in Enum.GetValues
            // order, which sorts by the underlying value.
            VpnProtocolList = Enum.GetValues(typeof(VpnProtocol)).OfType<VpnProtocol>()
                .Select(a => _protocolUiModelFactory.Create(a))
                .ToList();
        }

        private void LocalizeCurrentlyConnectedTo(bool isAutoAndConnected = false)
        {
            // The text stays empty unless Automatic is selected and the flag is false. In that
            // case the connection protocol picks the name inserted into the localized template.
            // Any protocol without a case below, Automatic included, also gives empty text.
            if (SelectedProtocol.Protocol != VpnProtocol.Automatic || isAutoAndConnected)
            {
                CurrentlyConnectedTo = string.Empty;
                return;
            }

            switch (_currentConnectionProtocol)
            {
                case VpnProtocol.OpenVpnTcp:
                    CurrentlyConnectedTo = new LocalizedString("CurrentlyConnectedProtocol_Text2", UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Tcp).ToString();
                    break;
                case VpnProtocol.OpenVpnUdp:
                    CurrentlyConnectedTo = new LocalizedString("CurrentlyConnectedProtocol_Text2", UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_OpenVpn_Udp).ToString();
                    break;
                case VpnProtocol.WireGuard:
                    CurrentlyConnectedTo = new LocalizedString("CurrentlyConnectedProtocol_Text2", UntranslatableTexts.ProtocolSettingsScreen_ProtocolName_WireGuard).ToString();
                    break;
                default:
                    CurrentlyConnectedTo = string.Empty;
                    break;
            }
        }

        private async Task CheckAndSaveVpnProtocol(VpnProtocol newValue)
        {
            // Cleared first so no old connection line stays visible while the save or a dialog is
            // pending.
            CurrentlyConnectedTo = string.Empty;
            CanSaveVpnProtocolResult canSave = _vpnProtocolSettings.CanSave(newValue);

            switch (canSave)
            {
                case CanSaveVpnProtocolResult.CanSave:
                    // Saved at once; the new selection reaches this view only through a
                    // VpnProtocolChanged message.
                    await _vpnProtocolSettings.ForceSave(newValue, canSave);
                    break;
                case CanSaveVpnProtocolResult.NeedToReconnect:
                    // Asks before a change that needs a reconnect. The action passed after
                    // Texts.YesContinue performs ForceSave. The last callback rebuilds the
                    // connection line and re-raises SelectedProtocol, which still holds the stored
                    // model unless a save has happened.
                    await _dialogManager.Show(
                         DialogIconType.Resume,
                         new LocalizedString("ReconnectScreen_HeaderText_ChangeProtocol", _protocolUiModelFactory.Create(newValue).ProtocolName.Text).ToString(),
                         Texts.ReconnectScreen_DetailsText_ChangeProtocol,
                         null,
                         Texts.YesContinue,
                         null,
                         null,
                         async () => await _vpnProtocolSettings.ForceSave(newValue, canSave),
                         null,
                         null,
                         () =>
                         {
                             LocalizeCurrentlyConnectedTo(false);
                             NotifyOfPropertyChange(nameof(SelectedProtocol));
                         },
                         "CheckAndSaveVpnProtocol_ChangeProtocol");
                    // Runs once Show's task completes. For any protocol other than Automatic the
                    // line stays empty; for Automatic it is rebuilt from the current selection and
                    // connection protocol.
                    LocalizeCurrentlyConnectedTo(newValue != VpnProtocol.Automatic);
                    break;
                default:
                    // Raised before the dialog so the view drops the rejected choice and shows the
                    // unchanged stored selection. The canSave value goes into the error details,
                    // and the offered action opens the contact page through a ShowBrowserMessage.
                    NotifyOfPropertyChange(nameof(SelectedProtocol));
                    await _dialogManager.Show(
                        DialogIconType.Warning,
                        new ShortenedLocalizedStringWithoutTranslation(Texts.Error_CanNotChangeProtocol).ToString(),
                        new LocalizedString("ErrorScreen_Text_ErrorDetailsWithContactSupport",
                        new ShortenedLocalizedStringWithoutTranslation(Texts.Bug_ProtocolError, canSave)).ToString(),
                        null,
                        Texts.ContactSupport,
                        null,
                        null,
                        async () => await EventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ContactUs)),
                        null,
                        null,
                        () =>
                        {
                            LocalizeCurrentlyConnectedTo(false);
                            NotifyOfPropertyChange(nameof(SelectedProtocol));
                        },
                        "CheckAndSaveVpnProtocol_CanNotChangeProtocol");
                    break;
            }
        }

        private void RefreshUi()
        {
            // Null-conditional, so nothing happens while the list or the selection has not been
            // built yet.
            VpnProtocolList?.ForEach(a => a.Refresh());
            SelectedProtocol?.Refresh();
        }
    }
}
