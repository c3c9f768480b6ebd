/*
 * View model for the dialog that reports the outcome of a finished or cancelled scan, built from a
 * single ScanResultModel. Message and Description are recomputed from the result's threat count
 * and cancel flag on each read. Closing the dialog publishes ScanResultDialogClosed on the UI
 * thread after the dialog closes. NavigateToQuarantine opens the quarantine screen as a modal
 * before closing the dialog.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using TelleRen.Quarantine.ViewModels;
using TelleRen.Scan.Models;
using Calvelix.Application.Resources;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Dialogs.Antivirus.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;
using Caliburn.Micro;
using Calvelix.Routing.Models;

namespace TelleRen.Scan.Dialogs;

public class ScanResultDialogViewModel : DialogScreen
{
    private readonly IAppNavigator _appNavigator;
    private readonly ScanResultModel _scanResult;

    public ScanResultDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        IAppNavigator appNavigator,
        ScanResultModel scanResult)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _appNavigator = appNavigator;
        _scanResult = scanResult;
    }

    /// <summary>
    /// Neither text is cached; each read of either property runs the selection logic again against
    /// the unchanged scan result.
    /// </summary>
    public string Message => GetMessage();
    public string Description => GetDescription();
    public bool FoundThreats => _scanResult.FoundThreats;
    public long TotalFilesScanned => _scanResult.TotalFilesScanned;
    public TimeSpan TimePassed => _scanResult.TimePassed;

    /// <summary>
    /// This wraps Close so it can be bound where a parameterless Action is expected. Whoever
    /// invokes it does not get the returned task to await.
    /// </summary>
    public Action CloseAction => async () =>
    {
        await Close();
    };

    public async Task NavigateToQuarantine()
    {
        await _appNavigator.OpenScreen<QuarantineViewModel>(RouterType.Modal);
        await TryCloseAsync();
    }
    
    /// <summary>
    /// Any two instances of this type compare equal whatever scan result they hold. GetHashCode
    /// matches this by hashing only the type.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return GetType() == obj?.GetType();
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }

    public async Task Close()
    {
        // The dialog is closed first, and the closed message is published only after that.
        await TryCloseAsync();
        await EventAggregator.PublishOnUIThreadAsync(new ScanResultDialogClosed());
    }
    
    /// <summary>
    /// This lets a caller create the view model by supplying only the scan result. The other
    /// constructor arguments must then be provided by whatever builds the delegate.
    /// </summary>
    public delegate ScanResultDialogViewModel Factory(ScanResultModel scanResult);

    private string GetMessage()
    {
        // A clean scan gets a fixed message with no count, and there is a separate wording for a
        // cancelled scan.
        if (!FoundThreats)
        {
            return !_scanResult.WasCancelled
                ? Texts.Antivirus_ScanResult_FinishedNoThreatsMessage
                : Texts.Antivirus_ScanResult_CancelledNoThreatsMessage;
        }

        string messageTemplate;

        // This picks the singular template only for exactly one threat. For example, 3 threats in
        // an uncancelled scan use the FinishedHasThreatsMessage template.
        if (_scanResult.TotalThreatsFound == 1)
        {
            messageTemplate = _scanResult.WasCancelled
                ? Texts.Antivirus_ScanResult_CancelledHasSingleThreatMessage
                : Texts.Antivirus_ScanResult_FinishedHasSingleThreatMessage;
        }
        else
        {
            messageTemplate = _scanResult.WasCancelled
                ? Texts.Antivirus_ScanResult_CancelledHasThreatsMessage
                : Texts.Antivirus_ScanResult_FinishedHasThreatsMessage;
        }

        // The threat count is inserted at the template's placeholder, and invariant culture keeps
        // the number format independent of the user's locale.
        return string.Format(CultureInfo.InvariantCulture, messageTemplate, _scanResult.TotalThreatsFound);
    }
    
    private string GetDescription()
    {
        if (!FoundThreats)
        {
            // A clean scan uses the same description whether or not it was cancelled.
            return Texts.Antivirus_ScanResult_FinishedNoThreatsDescription;
        }

        return !_scanResult.WasCancelled
            ? Texts.Antivirus_ScanResult_FinishedHasThreatsDescription
            : Texts.Antivirus_ScanResult_CancelledHasThreatsDescription;
    }
}
