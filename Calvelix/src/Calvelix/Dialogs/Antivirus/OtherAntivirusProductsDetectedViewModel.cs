/*
 * Backs a dialog that lists the antivirus products passed in at construction and offers two exits.
 * The user can simply close it, or open the Windows Apps & features settings page through the
 * process starter, which then closes the dialog. The product array is exposed read-only for
 * binding, and nothing here filters or refreshes it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Dialogs.Antivirus;

public class OtherAntivirusProductsDetectedViewModel : DialogScreen
{
    private readonly IProcessStarter _processStarter;

    public OtherAntivirusProductsDetectedViewModel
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
        InstalledAvProducts = installedAvProducts;
    }

    public IReadOnlyCollection<AntivirusProduct> InstalledAvProducts { get; }

    [SuppressMessage("Critical Code Smell", "S1186:Methods should not be empty", Justification = "Close button doesn't have functionality.")]
    public System.Action CloseAction => async () => await TryCloseAsync();

    public async Task OpenAppsAndFeatures()
    {
        // The settings page is requested before the dialog closes. TryStart's result is ignored,
        // so the dialog closes whether or not the page opened.
        _processStarter.TryStart("ms-settings:appsfeatures");
        await TryCloseAsync();
    }
}
