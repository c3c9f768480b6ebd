/*
 * Backs a dialog, within webcam protection setup, that lists the antivirus products given at
 * construction. The user can either close it, or open the Windows Apps & features page, which then
 * closes the dialog. The array is exposed read-only for binding and is not changed here.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Dialogs.Antivirus.WebcamProtection;

public class OtherAntivirusProductsDetectedForWebcamProtectionSetupViewModel : DialogScreen
{
    private readonly IProcessStarter _processStarter;

    public OtherAntivirusProductsDetectedForWebcamProtectionSetupViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager,
        ICultureController cultureController,
        IProcessStarter processStarter,
        AntivirusProduct[] installedAvProducts) : base(eventAggregator, analyticsController, dialogManager, cultureController)
    {
        _processStarter = processStarter;
        InstalledAvProducts = installedAvProducts;
    }

    public IReadOnlyCollection<AntivirusProduct> InstalledAvProducts { get; }

    [SuppressMessage("Critical Code Smell", "S1186:Methods should not be empty", Justification = "Close button doesn't have functionality.")]
    public System.Action CloseAction => async () => await TryCloseAsync();

    public async Task OpenAppsAndFeatures()
    {
        // The ms-settings:appsfeatures URI is started before closing. TryStart's outcome is not
        // checked, so the dialog closes either way.
        _processStarter.TryStart("ms-settings:appsfeatures");
        await TryCloseAsync();
    }
}
