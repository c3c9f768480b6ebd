/*
 * Backs the kill switch settings screen, which has an on/off toggle and a choice between soft and
 * strict modes. User actions go out through the kill switch client and settings storage. The
 * displayed state comes back in through the two message handlers, the observer read in
 * OnViewAttachedAsync, and the client queries made in InitializeAsync and after enabling.
 * InitializeAsync must run before KillSwitchOptionChangedAsync, because only it sets
 * SelectedKillSwitchOption.
 */
using Caliburn.Micro;
using FluentResults;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Dialogs.KillSwitch;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Features.PublicBetaTesting.Events;
using Calvelix.Settings.Observers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Settings.ViewModels.Vpn
{
    public class KillSwitchViewModel : AppScreen,
        IHandle<KillSwitchToggled>,
        IHandle<KillSwitchOptionChanged>
    {
        private readonly SettingsStorage _settingsStorage;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IKillSwitchClient _killSwitchClient;
        private readonly KillSwitchGenericDialogs _killSwitchDialogs;
        private readonly IUserSettingsStorage _userSettingsStorage;
        private readonly IKillSwitchObserver _killSwitchObserver;

        private bool _isIsKillSwitchEnabled;
        private UIKillSwitchOption _selectedKillSwitchOption;
        /// <summary>
        /// Holds one UI model for Soft and one for Strict. It is built in InitializeAsync, so it is
        /// null before that runs.
        /// </summary>
        private Dictionary<KillSwitchOptions, UIKillSwitchOption> _killSwitchOptionDictionary;
        private bool _isStrictKillSwitchEnabled;

        public KillSwitchViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IKillSwitchClient killSwitchClient,
            KillSwitchGenericDialogs killSwitchDialogs,
            SettingsStorage settingsStorage,
            ILegacyDialogManager dialogManager,
            IUserSettingsStorage userSettingsStorage,
            IKillSwitchObserver killSwitchObserver)
            : base(eventAggregator, analyticsController)
        {
            _killSwitchClient = killSwitchClient;
            _killSwitchDialogs = killSwitchDialogs;
            _settingsStorage = settingsStorage;
            _dialogManager = dialogManager;
            _userSettingsStorage = userSettingsStorage;
            _killSwitchObserver = killSwitchObserver;
        }

        public Dictionary<KillSwitchOptions, UIKillSwitchOption> KillSwitchOptionsDictionary
        {
            get { return _killSwitchOptionDictionary; }
            private set { Set(ref _killSwitchOptionDictionary, value); }
        }

        public bool IsKillSwitchEnabled
        {
            get { return _isIsKillSwitchEnabled; }
            private set { Set(ref _isIsKillSwitchEnabled, value); }
        }

        public UIKillSwitchOption SelectedKillSwitchOption
        {
            get { return _selectedKillSwitchOption; }
            set { Set(ref _selectedKillSwitchOption, value); }
        }

        public bool IsStrictKillSwitchEnabled
        {
            get { return _isStrictKillSwitchEnabled; }
            set { Set(ref _isStrictKillSwitchEnabled, value); }
        }

        /// <summary>
        /// Both handlers only update the displayed flags and make no client calls.
        /// </summary>
        public Task HandleAsync(KillSwitchOptionChanged message, CancellationToken cancellationToken)
        {
            NotifyOnIsStrictKillSwitchEnabledChanged(message.IsStrict);
            return Task.CompletedTask;
        }

        public Task HandleAsync(KillSwitchToggled message, CancellationToken cancellationToken)
        {
            NotifyOnIsKillSwitchEnabledChanged(message.IsOn);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Picks the direction from both the client's answer and the cached IsKillSwitchEnabled: if
        /// either says on, the switch is disabled. A failed query gives ValueOrDefault false, so
        /// then only the cached flag decides.
        /// </summary>
        public async Task ToggleKillSwitchAsync()
        {
            try
            {
                bool isKillSwitchEnabled = (await _killSwitchClient.IsKillSwitchEnabledAsync()).ValueOrDefault;
                if (isKillSwitchEnabled || IsKillSwitchEnabled)
                {
                    await _killSwitchClient.DisableKillSwitch();
                }
                else
                {
                    // Only this enable path, with notifications turned on, re-queries the client
                    // and updates IsKillSwitchEnabled here. In every other case the property
                    // changes only through the KillSwitchToggled handler or OnViewAttachedAsync.
                    await _killSwitchClient.EnableKillSwitch();
                    if (await _settingsStorage.GetIsKillSwitchNotificationsEnabled())
                    {
                        await _dialogManager.LegacyShowKillSwitchNotification();
                        Result<bool> isEnabledResult = await _killSwitchClient.IsKillSwitchEnabledAsync();
                        NotifyOnIsKillSwitchEnabledChanged(isEnabledResult.ValueOrDefault);
                    }
                }

                // Published after either branch, but skipped when the catch below runs.
                await PublishMessageSilently(new BetaTestingInvitationTrigger());
            }
            catch (Domain.Errors.DomainException e)
            {
                // A DomainException of type RollbackFailed is swallowed with no dialog. Every
                // other DomainException type shows the toggle problem dialog, and exceptions of
                // other types propagate to the caller.
                if (e.DomainType != Domain.Errors.DomainExceptionTypes.RollbackFailed)
                {
                    await _killSwitchDialogs.ShowToggleProblem("KillSwitchToggleFailed");
                }
            }
        }

        /// <summary>
        /// Saves the chosen option before telling the client to switch mode.
        /// IsStrictKillSwitchEnabled is not set here; it changes only through the
        /// KillSwitchOptionChanged handler or RefreshKillSwitchOptionAsync. This throws if called
        /// before InitializeAsync has set SelectedKillSwitchOption.
        /// </summary>
        public async Task KillSwitchOptionChangedAsync()
        {
            await _settingsStorage.SaveKillSwitchOption(SelectedKillSwitchOption.KillSwitchOption);

            if (SelectedKillSwitchOption.IsStrict)
            {
                await _killSwitchClient.SetStrictKillSwitch();
            }
            else
            {
                await _killSwitchClient.SetSoftKillSwitch();
            }
        }

        internal override Task OnViewAttachedAsync()
        {
            // Reads the observer's current value synchronously each time the view is attached. The
            // toggle then reflects the observer's state at that moment, not only the last handled
            // message.
            IsKillSwitchEnabled = _killSwitchObserver.IsKillSwitchEnabled;
            return Task.CompletedTask;
        }

        internal override async Task InitializeAsync()
        {
            // The dictionary has to exist before the lookup below. The lookup returns the
            // dictionary's own instance, so SelectedKillSwitchOption is the same object as one of
            // the dictionary's values. A stored option other than Soft or Strict throws
            // KeyNotFoundException.
            InitializeKillSwitchOptionsDictionary();
            UserSettings userSettings = await _userSettingsStorage.GetUserSettings();
            SelectedKillSwitchOption = KillSwitchOptionsDictionary[userSettings.KillSwitchOption];
            await RefreshKillSwitchOptionAsync();
        }

        private void InitializeKillSwitchOptionsDictionary()
        {
            KillSwitchOptionsDictionary = new Dictionary<KillSwitchOptions, UIKillSwitchOption>
            {
                [KillSwitchOptions.Soft] = new UIKillSwitchOption(KillSwitchOptions.Soft),
                [KillSwitchOptions.Strict] = new UIKillSwitchOption(KillSwitchOptions.Strict)
            };
        }

        private async Task RefreshKillSwitchOptionAsync()
        {
            // A failed query leaves ValueOrDefault false, so IsStrictKillSwitchEnabled shows as
            // off.
            var isStrictEnabledResult = await _killSwitchClient.IsStrictKillSwitchEnabledAsync();
            NotifyOnIsStrictKillSwitchEnabledChanged(isStrictEnabledResult.ValueOrDefault);
        }

        private void NotifyOnIsKillSwitchEnabledChanged(bool newValue)
        {
            // Set already raises a change notification when the value differs. The explicit call
            // raises it again, even when the value is unchanged.
            IsKillSwitchEnabled = newValue;
            NotifyOfPropertyChange(nameof(IsKillSwitchEnabled));
        }

        private void NotifyOnIsStrictKillSwitchEnabledChanged(bool newValue)
        {
            IsStrictKillSwitchEnabled = newValue;
            NotifyOfPropertyChange(nameof(IsStrictKillSwitchEnabled));
        }
    }
}
