/*
 * Backs the antivirus setup screen. It shows the ordered setup steps with a check-box state for
 * each, an install or update title and description, and whether setup can start. State is pulled
 * from the setup process manager when setup starts, when a step starts, when the screen is asked
 * to show and when it is activated; a finished step updates only its own row. Before starting
 * setup it re-detects other antivirus products and stops if any are found. Network availability,
 * read on activation and then followed through events, gates the start.
 */
using Caliburn.Micro;
using FluentResults;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using TelleRen.Setup.Models;
using Calvelix.Application;
using Calvelix.Application.Commands;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Controls.Misc.Antivirus.Setup;
using Calvelix.Dialogs;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;
using Calvelix.Utilities.SystemProcesses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using TelleRen.Setup.Mappers;
using TelleRen.Setup.Messages;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Setup.Models;
using Calvelix.Utilities;
using LinkType = Calvelix.Common.Browsing.Messages.LinkType;

namespace TelleRen.Setup.ViewModels
{
    public class AntivirusSetupMainViewModel : AppScreen, IHandle<AntivirusSetupStarted>, IHandle<AntivirusSetupStepStarted>, IHandle<AntivirusSetupStepFinished>, IHandle<ShowAntivirusSetupStart>, IHandle<NetworkAvailabilityChanged>
    {
        /// <summary>
        /// Passed as the format argument of the download-step label.
        /// </summary>
        private const int InstallerSize = 200;

        private readonly IAntivirusSetupProcessManager _antivirusSetupManager;
        private readonly IAntivirusProductsProvider _antivirusProductsProvider;
        private readonly ILegacyAntivirusDialogManager _dialogManager;
        private readonly IProcessStarter _processStarter;
        private readonly INetworkObserver _networkObserver;
        private readonly ITranslation _translationForPrepare;
        private readonly ITranslation _translationForDownload;
        private readonly ITranslation _translationForInstall;
        private readonly ITranslation _translationForProtectionStart;
        private readonly ITranslation _installTitleTranslation;
        private readonly ITranslation _installDescriptionTranslation;
        private readonly ITranslation _updateTitleTranslation;
        private readonly ITranslation _updateDescriptionTranslation;

        /// <summary>
        /// Empty until the first detection, so ContainsOtherAntivirusProducts stays false until a
        /// start attempt.
        /// </summary>
        private IReadOnlyCollection<AntivirusProduct> _otherAntivirusProducts;
        /// <summary>
        /// Rebuilt as a new array on each state sync; its rows are mutable and are updated in place
        /// when a step finishes.
        /// </summary>
        private IReadOnlyList<SetupStepModel> _setupSteps;
        private bool _isSetupInProgress;
        private bool _isUpdate;
        /// <summary>
        /// Set once the user opens the apps settings page; nothing here clears it.
        /// </summary>
        private bool _triedToRemoveApps;
        /// <summary>
        /// Mirrors network availability, taken from the observer on activation and from events
        /// afterwards.
        /// </summary>
        private bool _canStartSetup;

        public AntivirusSetupMainViewModel(
            IAntivirusSetupProcessManager antivirusSetupManager,
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IAntivirusProductsProvider antivirusProductsProvider,
            ILegacyAntivirusDialogManager dialogManager,
            INetworkObserver networkObserver,
            IProcessStarter processStarter)
            : base(eventAggregator, analyticsController)
        {
            _antivirusSetupManager = antivirusSetupManager;
            _antivirusProductsProvider = antivirusProductsProvider;
            _dialogManager = dialogManager;
            _networkObserver = networkObserver;
            _processStarter = processStarter;
            // Starting with empty collections keeps bindings and the step lookup from ever seeing
            // null before the first sync.
            _otherAntivirusProducts = Array.Empty<AntivirusProduct>();
            SetupSteps = Array.Empty<SetupStepModel>();

            RootCertificateLinkCommands = new List<ICommand>()
            {
                new RelayCommand(ShowRootCertificateImportance)
            };

            // Each label is created once here and reused, so step rows and the title switch
            // between existing objects rather than building new ones.
            _translationForPrepare = GetTranslation("AntivirusSetup_Prepare");
            _translationForDownload = GetTranslation("AntivirusSetup_DownloadingAntivirus", InstallerSize);
            _translationForInstall = GetTranslation("AntivirusSetup_InstallingAntivirus");
            _translationForProtectionStart = GetTranslation("AntivirusSetup_EnablingProtection");

            _installTitleTranslation = GetTranslation("Antivirus_Setup_Title_Installing");
            _installDescriptionTranslation = GetTranslation("AntivirusSetup_InstallationMayTake");
            _updateTitleTranslation = GetTranslation("Antivirus_Setup_Title_Updating");
            _updateDescriptionTranslation = GetTranslation("AntivirusSetup_UpdateMayTake");
            // The title defaults to the install wording and the description to empty, until the
            // first sync sets both from the manager.
            SetupTitleTranslation = new ReactivePropertySlim<ITranslation>(_installTitleTranslation).AddTo(Disposable);
            SetupDescriptionTranslation = new ReactivePropertySlim<ITranslation>(new EmptyTranslation()).AddTo(Disposable);
        }

        public IReadOnlyList<SetupStepModel> SetupSteps
        {
            get => _setupSteps;
            set => Set(ref _setupSteps, value);
        }

        public bool IsSetupInProgress
        {
            get => _isSetupInProgress;
            set => Set(ref _isSetupInProgress, value);
        }

        public bool IsUpdate
        {
            get => _isUpdate;
            set => Set(ref _isUpdate, value);
        }

        /// <summary>
        /// Recomputed from the collection with no backing field, so code that replaces the
        /// collection must raise this property's change notification itself.
        /// </summary>
        public bool ContainsOtherAntivirusProducts => _otherAntivirusProducts?.Any() == true;
        public IReactiveProperty<ITranslation> SetupTitleTranslation { get; }
        public IReactiveProperty<ITranslation> SetupDescriptionTranslation { get; }

        public bool CanStartSetup
        {
            get => _canStartSetup;
            set => Set(ref _canStartSetup, value);
        }

        public IReadOnlyCollection<AntivirusProduct> OtherAntivirusProducts
        {
            get => _otherAntivirusProducts;
            set => Set(ref _otherAntivirusProducts, value);
        }

        public bool TriedToRemoveApps
        {
            get => _triedToRemoveApps;
            set => Set(ref _triedToRemoveApps, value);
        }

        public IReadOnlyList<ICommand> RootCertificateLinkCommands { get; }

        public Task HandleAsync(AntivirusSetupStarted message, CancellationToken cancellationToken)
        {
            SyncSetupState();

            return Task.CompletedTask;
        }

        public Task HandleAsync(AntivirusSetupStepFinished message, CancellationToken cancellationToken)
        {
            // A finished step is marked completed or failed from the event alone, without asking
            // the manager.
            var status = message.WasSuccess
                ? ProgressCheckBoxState.Completed
                : ProgressCheckBoxState.Failed;
            UpdateStepStatus(message.Step, status);

            return Task.CompletedTask;
        }

        public Task HandleAsync(AntivirusSetupStepStarted message, CancellationToken cancellationToken)
        {
            SyncSetupState();

            return Task.CompletedTask;
        }

        public Task HandleAsync(NetworkAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // Only gates starting; a setup already in progress is not affected.
            CanStartSetup = message.IsAvailable;

            return Task.CompletedTask;
        }

        public Task HandleAsync(ShowAntivirusSetupStart message, CancellationToken cancellationToken)
        {
            SyncSetupState();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Used after the user has removed other products: detection runs again and, if products
        /// remain, the dialog lists them instead of starting setup.
        /// </summary>
        public void ContinueSetupAfterOtherAvProductsUninstalled()
        {
            ResetOtherAntivirusProducts();

            if (ContainsOtherAntivirusProducts)
            {
                _dialogManager.LegacyShowOtherAntivirusProductsDetected(OtherAntivirusProducts);

                return;
            }

            StartAntivirusSetup();
        }

        /// <summary>
        /// Unlike the method above, remaining products just stop the start without a dialog; the
        /// screen is left to show them through ContainsOtherAntivirusProducts.
        /// </summary>
        public void StartSetup()
        {
            ResetOtherAntivirusProducts();

            if (ContainsOtherAntivirusProducts)
            {
                return;
            }

            StartAntivirusSetup();
        }

        public void OpenAppAndFeatures()
        {
            TriedToRemoveApps = true;
            // Opens the Windows apps and features settings page through its URI scheme; the flag
            // is set first, whether or not the start succeeds.
            _processStarter.TryStart("ms-settings:appsfeatures");
        }

        internal override Task ActivateAsync()
        {
            // Network state is read before syncing, so the start gate is already current when the
            // screen appears.
            CanStartSetup = _networkObserver.IsNetworkAvailable;
            SyncSetupState();

            return Task.CompletedTask;
        }

        private void UpdateStepStatus(AntivirusSetupStep antivirusSetupStep, ProgressCheckBoxState checkBoxState)
        {
            // Single throws if the step is missing from the current list or appears twice, so a
            // finished event for a step the manager did not list fails here.
            var step = SetupSteps.Single(s => s.Step == antivirusSetupStep);
            step.State = checkBoxState;
        }

        private void StartAntivirusSetup()
        {
            // Fire and forget: this returns at once, and progress arrives later through the setup
            // events.
            _antivirusSetupManager.StartInstallProcess().Forget();
        }

        private void SyncSetupState()
        {
            // The step list is rebuilt first, then the flags are read, then the wording is set,
            // because the wording depends on the IsUpdate value just read.
            SetStepStatus();
            IsUpdate = _antivirusSetupManager.IsUpdate;
            IsSetupInProgress = _antivirusSetupManager.IsSetupInProgress;
            SetSetupTitleAndDescription(IsUpdate);
        }

        private void ResetOtherAntivirusProducts()
        {
            // ToArray takes a snapshot, so later detection changes do not alter what the screen
            // shows.
            OtherAntivirusProducts = _antivirusProductsProvider.GetAntivirusProducts().ToArray();
            // Needed because ContainsOtherAntivirusProducts is computed, and the setter only
            // reports OtherAntivirusProducts.
            NotifyOfPropertyChange(nameof(ContainsOtherAntivirusProducts));
        }

        private void SetStepStatus()
        {
            // Replacing the list discards any row states set by finished-step events;
            // UpdateStepsStatus then restores them from the manager.
            SetupSteps = CreateSetupSteps();
            UpdateStepsStatus();
        }

        private void SetSetupTitleAndDescription(bool isUpdate)
        {
            SetupTitleTranslation.Value = isUpdate ? _updateTitleTranslation : _installTitleTranslation;
            SetupDescriptionTranslation.Value = isUpdate ? _updateDescriptionTranslation : _installDescriptionTranslation;
        }

        private void UpdateStepsStatus()
        {
            foreach (var setupStep in SetupSteps)
            {
                var step = _antivirusSetupManager.GetStepStatus(setupStep.Step);
                // Each row's state is re-read from the manager and converted by StepStatusMapper,
                // so the rows always reflect the manager rather than earlier events.
                setupStep.State = StepStatusMapper.MapToCheckBoxState(step);
            }
        }

        /// <summary>
        /// Maps each manager step to a row with its label; the scan-start and reboot steps have no label, and any
        /// unknown step throws, so new steps must be added here.
        /// </summary>
        private SetupStepModel[] CreateSetupSteps()
        {
            return _antivirusSetupManager.GetSteps()
                .Select(a => a.Step switch
                {
                    AntivirusSetupStep.PrepareAntivirusInstall => new SetupStepModel(a.Step, _translationForPrepare),
                    AntivirusSetupStep.AntivirusDownload => new SetupStepModel(a.Step, _translationForDownload),
                    AntivirusSetupStep.AntivirusInstall => new SetupStepModel(a.Step, _translationForInstall),
                    AntivirusSetupStep.ProtectionStart => new SetupStepModel(a.Step, _translationForProtectionStart),
                    AntivirusSetupStep.ScanStart => new SetupStepModel(a.Step, new EmptyTranslation()),
                    AntivirusSetupStep.Reboot => new SetupStepModel(a.Step, new EmptyTranslation()),
                    _ => throw new ArgumentOutOfRangeException()
                })
                .ToArray();
        }

        /// <summary>
        /// Publishes a browser message for the root certificate explanation link; the remaining
        /// constructor arguments are fixed defaults for that message.
        /// </summary>
        private async void ShowRootCertificateImportance(object frameworkElement)
        {
            await PublishMessageSilently(
                new ShowBrowserMessage(
                    LinkType.RootCertificateImportance,
                    false,
                    false,
                    false,
                    string.Empty,
                    BrowserMessageSource.Undefined));
        }
    }
}
