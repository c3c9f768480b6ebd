/*
 * Dialog screen that restarts services as soon as it is activated and then closes itself.
 * Activation runs the base dialog activation first, then asks the injected ApplicationProcess to
 * execute the services-restart process. Only after that call completes does the dialog request its
 * own close, so it stays open for the whole restart.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Processes;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Service;

public class ServiceRestartDialogViewModel : DialogScreen
{
    public delegate ServiceRestartDialogViewModel Factory();

    private readonly ApplicationProcess _process;

    public ServiceRestartDialogViewModel(IEventAggregator eventAggregator,
                                         IAnalyticsController analyticsController,
                                         ILegacyDialogManager dialogManager,
                                         ApplicationProcess process,
                                         ICultureController cultureController) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _process = process;
    }

    internal override async Task ActivateAsync()
    {
        await base.ActivateAsync();
        await RestartServices();
    }

    private async Task RestartServices()
    {
        await _process.Execute(ProcessType.ServicesRestart);
        // Closing waits on Execute; if Execute throws, the exception propagates and this close
        // call is not reached.
        await TryCloseAsync();
    }
}
