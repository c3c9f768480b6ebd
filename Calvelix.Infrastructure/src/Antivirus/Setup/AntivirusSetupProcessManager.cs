/*
 * Runs antivirus install, update, repair and onboarding flows as linked chains of setup steps and
 * re-raises their progress as events. Each public start method builds a flow-specific step array
 * and links it with SetStepsSequence. StartProcess runs the array only if the in-progress flag
 * could be taken. StartSetup resets the failure flag, records the reason, raises SetupStarted and
 * starts the first step. OnStepFinished relays each step result, accumulates the reboot flag and
 * ends the run at the first failure or after the last step, and FinishSetup then clears the flag
 * and raises SetupFinished.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Domain.Antivirus.Setup.Models;
using Calvelix.Domain.Subscriptions;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers;
using Calvelix.Infrastructure.Antivirus.Setup.Exceptions;
using Calvelix.Infrastructure.Antivirus.Setup.Installation;
using Calvelix.Infrastructure.Antivirus.Setup.Models;
using Calvelix.Infrastructure.Antivirus.Setup.Options;
using Calvelix.Infrastructure.Antivirus.License;
using Calvelix.Infrastructure.Antivirus.License.Options;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Setup;

public class AntivirusSetupProcessManager : IAntivirusSetupProcessManager
{
    private readonly IAntivirusInstaller _antivirusInstaller;
    private readonly IAntivirusLicenseDownloader _antivirusLicenseDownloader;
    private readonly IAntivirusSetupService _antivirusSetupService;
    private readonly IAntivirusHubConnectionManager _connectionManager;
    private readonly IAntivirusMessageBridgeClient _messageBridgeClient;
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly INetProtectionClient _netProtectionClient;
    private readonly ISubscriptionManager _subscriptionManager;
    private readonly ISetupClient _setupClient;
    private readonly IScanClient _scanClient;
    private readonly IScheduledScanClient _scheduledScanClient;
    private readonly AntivirusServiceStartUpMonitorOptions _antivirusServiceStartUpMonitorOptions;
    private readonly AntivirusLicenseOptions _licenseOptions;

    /// <summary>
    /// Guards against overlapping runs: it is set by EnsureSingleSetup when a run starts and
    /// cleared in FinishSetup, and IsSetupInProgress and GetSetupState read it.
    /// </summary>
    private readonly AtomicValue<bool> _isSetupInProgress = new AtomicValue<bool>();

    /// <summary>
    /// Accumulated with OR over every finished step, so one step needing a reboot makes
    /// SetupFinished report it.
    /// </summary>
    private bool _isRebootNeeded;

    /// <summary>
    /// Starts empty so GetSteps and GetStepStatus work before any run. StartProcess replaces it
    /// only after the guard succeeds, so a rejected start leaves the running flow's steps visible.
    /// </summary>
    private IReadOnlyList<SetupStep> _steps = Array.Empty<SetupStep>();

    public AntivirusSetupProcessManager(IAntivirusInstaller antivirusInstaller,
        IAntivirusSetupService antivirusSetupService,
        IAntivirusHubConnectionManager connectionManager,
        IAntivirusLicenseDownloader antivirusLicenseDownloader,
        ISubscriptionManager subscriptionManager,
        IAntivirusMessageBridgeClient messageBridgeClient,
        IRealtimeProtectionClient realtimeProtectionClient,
        INetProtectionClient netProtectionClient,
        ISetupClient setupClient,
        AntivirusLicenseOptions licenseOptions,
        AntivirusServiceStartUpMonitorOptions antivirusServiceStartUpMonitorOptions,
        IScanClient scanClient,
        IScheduledScanClient scheduledScanClient)
    {
        _antivirusInstaller = antivirusInstaller;
        _antivirusSetupService = antivirusSetupService;
        _connectionManager = connectionManager;
        _antivirusLicenseDownloader = antivirusLicenseDownloader;
        _subscriptionManager = subscriptionManager;
        _messageBridgeClient = messageBridgeClient;
        _realtimeProtectionClient = realtimeProtectionClient;
        _netProtectionClient = netProtectionClient;
        _setupClient = setupClient;
        _antivirusServiceStartUpMonitorOptions = antivirusServiceStartUpMonitorOptions;
        _scanClient = scanClient;
        _scheduledScanClient = scheduledScanClient;
        _licenseOptions = licenseOptions;
    }

    public event EventHandler<AntivirusSetupFinished>? SetupFinished;

    public event EventHandler<AntivirusSetupStarted>? SetupStarted;

    public event EventHandler<AntivirusSetupStepFinished>? StepFinished;

    public event EventHandler<AntivirusSetupStepStarted>? StepStarted;

    public SetupReason SetupReason { get; private set; }

    /// <summary>
    /// Repair counts as an update here as well; only Install does not.
    /// </summary>
    public bool IsUpdate => SetupReason != SetupReason.Install;

    public bool IsSetupInProgress => _isSetupInProgress.Value;

    public bool LastSetupFailed { get; private set; }

    public async Task<bool> IsSetupRequired()
    {
        // True for any state other than Setup, which includes SetupInProgress while this instance
        // holds the flag.
        return await GetSetupState() != SetupState.Setup;
    }

    public bool IsServiceInstallationRequired()
    {
        return _antivirusSetupService.IsServiceInstallationRequired();
    }

    public StepStatus GetStepStatus(AntivirusSetupStep step)
    {
        // A step absent from the current flow reports NotStarted; for example, ProtectionStart
        // does so during an update, whose three steps include no protection step.
        return _steps.FirstOrDefault(s => s.Step == step)?.Status ?? StepStatus.NotStarted;
    }

    public IReadOnlyList<SetupStep> GetSteps()
    {
        return _steps;
    }

    public async Task StartInstallProcess()
    {
        await StartProcess(InitializeSetupSteps(), SetupReason.Install);
    }

    public async Task StartUpdateProcess(LicenseType licenseType, bool isRootCertificateApproved)
    {
        await StartProcess(InitializeUpdateSteps(licenseType, isRootCertificateApproved), SetupReason.Update);
    }

    public async Task StartOnboardingInstallProcess()
    {
        // Onboarding also records Install as its reason, so IsUpdate is false for it, but its last
        // step is a quick scan instead of starting protection.
        await StartProcess(InitializeOnboardingSetupSteps(), SetupReason.Install);
    }

    public async Task StartRepairProcess(
        LicenseType licenseType,
        bool isRootCertificateApproved)
    {
        await StartProcess(InitializeRepairSteps(licenseType, isRootCertificateApproved), SetupReason.Repair);
    }

    public async Task<SetupState> GetSetupState()
    {
        // While the flag is held, the setup service is not asked at all.
        return IsSetupInProgress
            ? SetupState.SetupInProgress
            : await _antivirusSetupService.GetSetupState();
    }

    private async Task StartProcess(SetupStep[] steps, SetupReason setupReason)
    {
        // When the flag is already held, this start is dropped silently: no events are raised and
        // _steps is left as it was.
        if (!EnsureSingleSetup())
        {
            return;
        }

        _steps = steps;
        await StartSetup(_steps, setupReason);
    }

    private async Task StartSetup(IReadOnlyList<SetupStep> steps, SetupReason setupReason)
    {
        // Reset before SetupStarted is raised, so handlers never see the previous run's failure
        // flag.
        LastSetupFailed = false;
        SetupReason = setupReason;
        NotifySetupStarted();
        // Only the first step is started here; later steps are reached through the NextStep links,
        // and OnStepFinished ends the run.
        await steps[0].Start();
    }

    private bool EnsureSingleSetup()
    {
        return _isSetupInProgress.UpdateIfDifferent(true);
    }

    private SetupStep[] InitializeSetupSteps()
    {
        // The install step finishes through this message-bridge notifier, not through its action.
        // InstallAntivirusCoreStep only calls StartSetup and is given no notifier.
        var messageBridgeSetupFinishedNotifier = new AntivirusSetupFinishedNotifier(_messageBridgeClient);

        var antivirusPrepareStep = CreateStep(AntivirusSetupStep.PrepareAntivirusInstall, AntivirusSetupPreparationStep);

        // A fresh install always uses the Limited license, and the root certificate is passed as
        // approved.
        var downloadInstallerStep = CreateStep(
            AntivirusSetupStep.AntivirusDownload,
            notifier => DownloadAntivirusCoreInstallerStep(notifier, LicenseType.Limited));

        var installAntivirusStep =
            CreateStep(
                AntivirusSetupStep.AntivirusInstall,
                () => InstallAntivirusCoreStep(true, LicenseType.Limited),
                messageBridgeSetupFinishedNotifier);

        // Only the plain install flow ends by starting protection.
        var startProtectionStep = CreateStep(AntivirusSetupStep.ProtectionStart, StartProtection);

        SetupStep[] steps =
        {
            antivirusPrepareStep,
            downloadInstallerStep,
            installAntivirusStep,
            startProtectionStep
        };

        SetStepsSequence(steps);

        return steps;
    }

    private SetupStep[] InitializeUpdateSteps(
        LicenseType licenseType,
        bool isRootCertificateApproved)
    {
        var messageBridgeSetupFinishedNotifier = new AntivirusSetupFinishedNotifier(_messageBridgeClient);

        var antivirusPrepareStep = CreateStep(AntivirusSetupStep.PrepareAntivirusInstall, AntivirusSetupPreparationStep);

        var downloadInstallerStep = CreateStep(
            AntivirusSetupStep.AntivirusDownload,
            notifier => DownloadAntivirusCoreInstallerStep(notifier, licenseType));

        var installAntivirusStep =
            CreateStep(
                AntivirusSetupStep.AntivirusInstall,
                () => InstallAntivirusCoreStep(isRootCertificateApproved, licenseType),
                messageBridgeSetupFinishedNotifier);

        // Update and repair flows end after the engine step and do not start protection.
        SetupStep[] steps =
        {
            antivirusPrepareStep,
            downloadInstallerStep,
            installAntivirusStep
        };

        SetStepsSequence(steps);

        return steps;
    }

    private SetupStep[] InitializeRepairSteps(
        LicenseType licenseType,
        bool isRootCertificateApproved)
    {
        var messageBridgeSetupFinishedNotifier = new AntivirusSetupFinishedNotifier(_messageBridgeClient);

        var antivirusPrepareStep = CreateStep(AntivirusSetupStep.PrepareAntivirusInstall, AntivirusSetupPreparationStep);

        var downloadInstallerStep = CreateStep(
            AntivirusSetupStep.AntivirusDownload,
            notifier => DownloadAntivirusCoreInstallerStep(notifier, licenseType));

        // Reuses the AntivirusInstall step id, so listeners and GetStepStatus see repair as the
        // install step.
        var repairAntivirusStep =
            CreateStep(
                AntivirusSetupStep.AntivirusInstall,
                () => RepairAntivirusCoreStep(isRootCertificateApproved, licenseType),
                messageBridgeSetupFinishedNotifier);

        SetupStep[] steps =
        {
            antivirusPrepareStep,
            downloadInstallerStep,
            repairAntivirusStep
        };

        SetStepsSequence(steps);

        return steps;
    }

    private SetupStep[] InitializeOnboardingSetupSteps()
    {
        var messageBridgeSetupFinishedNotifier = new AntivirusSetupFinishedNotifier(_messageBridgeClient);

        var antivirusPrepareStep = CreateStep(AntivirusSetupStep.PrepareAntivirusInstall, AntivirusSetupPreparationStep);

        var downloadInstallerStep = CreateStep(
            AntivirusSetupStep.AntivirusDownload,
            notifier => DownloadAntivirusCoreInstallerStep(notifier, LicenseType.Limited));

        var installAntivirusStep =
            CreateStep(
                AntivirusSetupStep.AntivirusInstall,
                () => InstallAntivirusCoreStep(true, LicenseType.Limited),
                messageBridgeSetupFinishedNotifier);

        // Onboarding replaces the protection start with a quick scan as its last step.
        var startScanStep = CreateStep(AntivirusSetupStep.ScanStart, StartScanStep);

        SetupStep[] steps =
        {
            antivirusPrepareStep,
            downloadInstallerStep,
            installAntivirusStep,
            startScanStep
        };

        SetStepsSequence(steps);

        return steps;
    }

    private async Task StartScanStep(StepFinishedNotifier notifier)
    {
        await _scanClient.StartQuickScan();

        notifier.InvokeFinishedSuccessfully();
    }

    private async Task AntivirusSetupPreparationStep(StepFinishedNotifier notifier)
    {
        // The service is installed only when missing. Any mapped failure reason other than None
        // ends this step as failed, before the service is started.
        if (_antivirusSetupService.IsServiceInstallationRequired())
        {
            var installationFailureReason =
                (await _antivirusInstaller.InstallAntivirus()).MapToFailureReason();

            if (installationFailureReason != FailureReason.None)
            {
                notifier.InvokeFinishedWithFailure(installationFailureReason);

                return;
            }
        }

        _antivirusSetupService.StartServiceIfRequired();

        // Waits at most StartTimeout. A service that is not running is signalled by throwing, not
        // through the notifier.
        if (!await _antivirusSetupService.WaitUntilRunning(
                _antivirusServiceStartUpMonitorOptions.StartTimeout))
        {
            throw new AntivirusSetupStepFailedException("Antivirus service is not running.");
        }

        // The hub connection and subscription refresh happen only once the service is confirmed
        // running, and success is reported only after both complete.
        await _connectionManager.StartConnection();
        await _subscriptionManager.RefreshSubscription();

        notifier.InvokeFinishedSuccessfully();
    }

    private async Task DownloadAntivirusCoreInstallerStep(StepFinishedNotifier notifier, LicenseType licenseType)
    {
        // A failed engine download reports Unknown and skips the license download.
        var result = await _setupClient.DownloadEngineInstaller();

        if (result.IsFailed)
        {
            notifier.InvokeFinishedWithFailure(FailureReason.Unknown);

            return;
        }

        // The license is written to LicensePath, the same path the install and repair steps later
        // pass to the setup client, so this step must come before them.
        await _antivirusLicenseDownloader.DownloadEppLicense(_licenseOptions.LicensePath, licenseType);

        notifier.InvokeFinishedSuccessfully();
    }

    private async Task InstallAntivirusCoreStep(
        bool isRootCertificateApproved,
        LicenseType licenseType)
    {
        // Does not report completion itself; the step's message-bridge notifier does.
        await _setupClient.StartSetup(
            _licenseOptions.LicensePath,
            isRootCertificateApproved,
            licenseType);
    }

    private async Task RepairAntivirusCoreStep(
        bool isRootCertificateApproved,
        LicenseType licenseType)
    {
        await _setupClient.StartRepair(
            _licenseOptions.LicensePath,
            isRootCertificateApproved,
            licenseType);
    }

    private async Task StartProtection(StepFinishedNotifier notifier)
    {
        // ValueOrDefault treats a failed result the same as false, so either one stops the step
        // before network protection is started.
        var realtimeProtectionStartResult = await _realtimeProtectionClient.StartScanning();
        if (!realtimeProtectionStartResult.ValueOrDefault)
        {
            notifier.InvokeFinished(false);

            return;
        }

        var netProtectionResult = await _netProtectionClient.Start();
        // IsFailed is checked first, so Value is read only from a successful result.
        if (netProtectionResult.IsFailed || !netProtectionResult.Value)
        {
            notifier.InvokeFinished(false);

            return;
        }

        // Scheduled-scan startup is configured only after both protections have started.
        await _scheduledScanClient.ConfigureStartup(true);

        notifier.InvokeFinishedSuccessfully();
    }

    private SetupStep CreateStep(
        AntivirusSetupStep step,
        Func<StepFinishedNotifier, Task> stepAction)
    {
        // Each step gets its own notifier. The closure and the SetupStep share it, so the action's
        // Invoke calls reach the step that owns it.
        var installStepNotifier = new StepFinishedNotifier();

        return CreateStep(step, () => stepAction.Invoke(installStepNotifier), installStepNotifier);
    }

    private SetupStep CreateStep(
        AntivirusSetupStep step,
        Func<Task> stepAction,
        IActionFinishedNotifier actionFinishedNotifier)
    {
        // Every step's events are routed to this manager, and OnStepFinished removes the handlers
        // again.
        var setupStep = new SetupStep(step, stepAction, actionFinishedNotifier);

        setupStep.StepStarted += OnStepStarted;
        setupStep.StepFinished += OnStepFinished;

        return setupStep;
    }

    private void OnStepStarted(SetupStep step, AntivirusSetupStepStarted started)
    {
        NotifyStepStarted(started);
    }

    private void OnStepFinished(SetupStep step, AntivirusSetupStepFinished finished)
    {
        // Unsubscribing first means that a step reporting more than once reaches this manager only
        // the first time.
        step.StepStarted -= OnStepStarted;
        step.StepFinished -= OnStepFinished;

        NotifyStepFinished(finished.Step, finished.WasSuccess, finished.IsRebootNeeded, finished.Exception,
            finished.Reason);

        // Example: in a three-step update where only the install step reports a reboot, the value
        // stays true through the end and SetupFinished carries it.
        _isRebootNeeded = _isRebootNeeded || finished.IsRebootNeeded;

        // The run ends at the first failed step, or after a successful step with no NextStep,
        // which is the last one in the array.
        if (!finished.WasSuccess || step.NextStep == null)
        {
            FinishSetup(finished.WasSuccess, _isRebootNeeded, SetupReason, finished.Step, finished.Reason,
                finished.PreviousSetupDetails);
        }
    }

    private void FinishSetup(bool wasSuccess, bool isRebootNeeded, SetupReason setupReason,
        AntivirusSetupStep lastStepExecuted,
        FailureReason reason, (FailureReason, DateTime) previousSetupDetails)
    {
        // Set on every call, but SetupFinished is raised only by the call that actually clears the
        // flag, so a repeated finish raises it once.
        LastSetupFailed = !wasSuccess;

        if (_isSetupInProgress.UpdateIfDifferent(false))
        {
            NotifySetupFinished(wasSuccess, isRebootNeeded, setupReason, lastStepExecuted, reason,
                previousSetupDetails);
        }
    }

    private void NotifySetupStarted()
    {
        SetupStarted?.Invoke(this, new AntivirusSetupStarted());
    }

    private void NotifyStepStarted(AntivirusSetupStepStarted started)
    {
        StepStarted?.Invoke(this, started);
    }

    private void NotifyStepFinished(AntivirusSetupStep step, bool wasSuccess, bool isRebootNeeded,
        Exception? exception, FailureReason reason)
    {
        // Builds a new event object instead of forwarding the step's own, so PreviousSetupDetails
        // is not passed on here and travels only in SetupFinished.
        StepFinished?.Invoke(this,
            new AntivirusSetupStepFinished
            {
                Step = step,
                WasSuccess = wasSuccess,
                IsRebootNeeded = isRebootNeeded,
                Exception = exception,
                Reason = reason
            });
    }

    private void NotifySetupFinished(bool wasSuccess, bool isRebootNeeded, SetupReason setupReason,
        AntivirusSetupStep lastStepExecuted, FailureReason reason,
        (FailureReason, DateTime) previousSetupDetails)
    {
        SetupFinished?.Invoke(this,
            new AntivirusSetupFinished
            {
                WasSuccess = wasSuccess,
                IsRebootNeeded = isRebootNeeded,
                SetupReason = setupReason,
                Reason = reason,
                LastStepExecuted = lastStepExecuted,
                PreviousSetupDetails = previousSetupDetails
            });
    }

    private static void SetStepsSequence(IReadOnlyList<SetupStep> steps)
    {
        // Links each step to the one after it. With four steps, indices 0 to 2 get a successor and
        // the last keeps a null NextStep, which OnStepFinished treats as the end.
        for (var index = 0; index < steps.Count - 1; index++)
        {
            steps[index].SetNextStep(steps[index + 1]);
        }
    }
}
