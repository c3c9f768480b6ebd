/*
 * Home-screen button leading to manual scans. The title and the scan-in-progress text are
 * translated once at construction. A click records an analytics event and then opens either the
 * scan-in-progress modal or the manual scans screen, depending on ScanDataModel.IsScanInProgress
 * at that moment.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Scan.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using System.Threading.Tasks;
using Tran = Calvelix.Application.Resources.Texts;

namespace TelleRen.Scan.ViewModels;

public class ManualScanButtonViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;

    public ManualScanButtonViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IScanDataModel scanDataModel,
        IAppNavigator appNavigator)
            : base(eventAggregator, analyticsController)
    {
        ScanDataModel = scanDataModel;
        _appNavigator = appNavigator;

        OpenManualScan = new AsyncRelayCommand(Open);

        Title = GetTranslation(nameof(Tran.Antivirus_Home_ManualScansButtonText));

        ScanInProgressTranslation = GetTranslation(nameof(Tran.Antivirus_Scan_ScanInProgress));
    }

    public ITranslation ScanInProgressTranslation { get; set; }
    public IScanDataModel ScanDataModel { get; }
    public ITranslation Title { get; }
    public AsyncRelayCommand OpenManualScan { get; }

    private async Task Open()
    {
        // Forget sends the click event without delaying navigation.
        AnalyticsController.TriggerButtonClickEvent(
            action: "ManualScans",
            label: null).Forget();

        // The state is read at click time, so a running scan leads to its progress modal instead
        // of starting a new manual scan choice.
        if (ScanDataModel.IsScanInProgress)
            await _appNavigator.OpenScreen<ScanInProgressViewModel>(RouterType.Modal);
        else
            await _appNavigator.OpenScreen<ManualScansViewModel>();
    }
}
