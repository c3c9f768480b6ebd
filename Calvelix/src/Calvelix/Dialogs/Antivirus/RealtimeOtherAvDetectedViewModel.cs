/*
 * Backs the dialog shown when another antivirus product is detected, listing the products given at
 * construction. Activation sends an "OtherAntivirusDetected" dialog event. Dismissing sends
 * "DeleteOtherAntivirusNotNow", while going to settings closes the dialog, opens Apps & features
 * and sends "GoDeleteOtherAntivirus". None of the analytics calls is awaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Utilities;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Dialogs.Antivirus;

public class RealtimeOtherAvDetectedViewModel : DialogScreen
{
    private readonly IProcessStarter _processStarter;

    public RealtimeOtherAvDetectedViewModel
    (
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        IProcessStarter processStarter,
        AntivirusProduct[] installedAvProducts
    ) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _processStarter = processStarter;
        Products = installedAvProducts;
    }

    public ICollection<AntivirusProduct> Products { get; }

    /// <summary>
    /// The close action goes through Close, so dismissing this way also records the not-now event.
    /// </summary>
    public System.Action CloseAction => async () => await Close();

    public async Task Close()
    {
        await TryCloseAsync();
        AnalyticsController.TriggerDialogEvent("DeleteOtherAntivirusNotNow").Forget();
    }

    public async Task OpenOsSettings()
    {
        // This dialog closes before starting the settings page, unlike the other-products dialogs,
        // which start it first.
        await TryCloseAsync();
        _processStarter.TryStart("ms-settings:appsfeatures");
        AnalyticsController.TriggerButtonClickEvent("GoDeleteOtherAntivirus").Forget();
    }

    internal override async Task ActivateAsync()
    {
        await base.ActivateAsync();
        AnalyticsController.TriggerDialogEvent("OtherAntivirusDetected").Forget();
    }
}
