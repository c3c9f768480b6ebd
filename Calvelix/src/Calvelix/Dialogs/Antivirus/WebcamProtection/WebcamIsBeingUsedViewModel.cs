/*
 * Backs a dialog listing the processes currently using the webcam. Closing the apps kills each
 * listed process by id, one at a time, logging and skipping any that fail, and then closes the
 * dialog. The plain close action leaves the processes running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using TelleRen.WebcamProtection.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Antivirus.WebcamProtection;

public class WebcamIsBeingUsedViewModel : DialogScreen
{
    /// <summary>
    /// Static logger shared by all instances, used by the static kill helper.
    /// </summary>
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    public WebcamIsBeingUsedViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        ProcessWebcamUsageModel[] processesCurrentlyUsingWebcam)
        : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        ProcessesCurrentlyUsingWebcam = processesCurrentlyUsingWebcam;
    }

    public ProcessWebcamUsageModel[] ProcessesCurrentlyUsingWebcam { get; }
    [SuppressMessage("Critical Code Smell", "S1186:Methods should not be empty", Justification = "Close button doesn't have functionality.")]
    public System.Action CloseAction => async () => await TryCloseAsync();

    public async Task CloseApps()
    {
        foreach (ProcessWebcamUsageModel process in ProcessesCurrentlyUsingWebcam)
        {
            TryKillApps(process);
        }

        await TryCloseAsync();
    }
    private static void TryKillApps(ProcessWebcamUsageModel model)
    {
        try
        {
            // This throws if the process has already exited or cannot be terminated. The catch
            // keeps one failure from stopping the remaining kills.
            System.Diagnostics.Process.GetProcessById(model.ProcessId).Kill();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Error occured while closing app.");
        }
    }
}
