/*
 * Screen shown for an unsupported antivirus case. Its only action passes the Windows Update
 * settings URI to the process starter.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities.SystemProcesses;

namespace TelleRen.Support.ViewModels;

public class UnsupportedAcsAntivirusViewModel : AppScreen
{
    private readonly IProcessStarter _processStarter;

    public UnsupportedAcsAntivirusViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IProcessStarter processStarter) :
        base(eventAggregator, analyticsController)
    {
        _processStarter = processStarter;
    }

    public Task OpenWindowsSettingsCommand()
    {
        _processStarter.Start("ms-settings:windowsupdate");

        // The launch is not awaited, so the command completes at once.
        return Task.CompletedTask;
    }
}
