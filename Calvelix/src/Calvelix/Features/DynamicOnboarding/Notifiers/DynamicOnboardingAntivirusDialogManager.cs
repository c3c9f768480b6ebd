/*
 * Holds back antivirus setup-failure and manual-scan result notifications while dynamic onboarding
 * is active, then runs them once onboarding ends. The three IHandle implementations share one
 * nullable deferred callback. Setup-failure and scan-finished messages build a model and store a
 * callback, and the onboarding-ended message runs and clears it. Because there is one slot, a
 * later message replaces any callback stored before it.
 */
using Caliburn.Micro;
using TelleRen.Scan.Handlers;
using TelleRen.Scan.Mappers;
using TelleRen.Scan.Models;
using TelleRen.Setup.Models;
using TelleRen.Setup.Services;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.Features.DynamicOnboarding.Messages;

namespace Calvelix.Features.DynamicOnboarding.Notifiers;

public class DynamicOnboardingAntivirusDialogManager : IHandle<ManualScanFinished>, IHandle<DynamicOnboardingEnded>,
    IHandle<AntivirusSetupFinished>
{
    private readonly IAntivirusSetupResultHandler _antivirusSetupResultHandler;
    private readonly IDynamicOnboardingStateManager _dynamicOnboardingStateManager;
    private readonly IManualScanResultNotificationHandler _manualScanResultNotificationHandler;
    /// <summary>
    /// Single pending callback shared by the handlers; null means nothing is waiting.
    /// </summary>
    private Func<Task>? _antivirusOnboardingCompletedAction;

    public DynamicOnboardingAntivirusDialogManager(IAntivirusSetupResultHandler antivirusSetupResultHandler,
        IManualScanResultNotificationHandler manualScanResultNotificationHandler,
        IDynamicOnboardingStateManager dynamicOnboardingStateManager)
    {
        _antivirusSetupResultHandler = antivirusSetupResultHandler;
        _manualScanResultNotificationHandler = manualScanResultNotificationHandler;
        _dynamicOnboardingStateManager = dynamicOnboardingStateManager;
    }

    public Task HandleAsync(AntivirusSetupFinished message, CancellationToken cancellationToken)
    {
        // A successful setup stores nothing, so a callback queued earlier stays in place.
        if (message.WasSuccess)
        {
            return Task.CompletedTask;
        }

        var setupFailedModel = new AntivirusSetupFailedModel
        {
            IsRebootNeeded = message.IsRebootNeeded,
            SetupReason = message.SetupReason,
            Reason = message.Reason,
            FailureStep = message.LastStepExecuted,
            PreviousSetupDetails = message.PreviousSetupDetails
        };

        // The closure captures the model, which reaches the handler only when the callback runs
        // after onboarding.
        SetTaskToInvokeAfterOnboardingCompleted(async () => await _antivirusSetupResultHandler.HandleAntivirusSetupFailed(setupFailedModel));
        return Task.CompletedTask;
    }

    public Task HandleAsync(DynamicOnboardingEnded message, CancellationToken cancellationToken)
    {
        InvokeAndResetAction();
        return Task.CompletedTask;
    }

    public async Task HandleAsync(ManualScanFinished message, CancellationToken cancellationToken)
    {
        var scanResultModel = FileScanCompletedMapper.MapToScanResultModel(message);
        // The notification handler decides whether the scan counts as failed, which picks the
        // failed or completed notification.
        if (IsScanFailed(scanResultModel))
        {
            await SetTaskToInvokeAfterOnboardingCompleted(async () => await _manualScanResultNotificationHandler.HandleFileScanFailed(scanResultModel));
            return;
        }

        await SetTaskToInvokeAfterOnboardingCompleted(async () => await _manualScanResultNotificationHandler.HandleFileScanCompleted(scanResultModel));
    }

    private Task SetTaskToInvokeAfterOnboardingCompleted(Func<Task> action)
    {
        // When onboarding is not active, the new callback is dropped rather than run, and any
        // callback already stored is kept.
        if (_dynamicOnboardingStateManager.IsOnboardingActive)
        {
            _antivirusOnboardingCompletedAction = action;
        }

        return Task.CompletedTask;
    }

    private void InvokeAndResetAction()
    {
        // The returned Task is not awaited, so the handler returns once the callback starts.
        // Clearing afterwards makes a repeated end message do nothing.
        _antivirusOnboardingCompletedAction?.Invoke();
        _antivirusOnboardingCompletedAction = null;
    }

    private bool IsScanFailed(ScanResultModel scanResultModel)
    {
        return _manualScanResultNotificationHandler.IsScanFailed(scanResultModel);
    }
}
