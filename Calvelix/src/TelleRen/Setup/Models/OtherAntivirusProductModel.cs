/*
 * Watches for other antivirus products to be removed and raises an event once none are detected.
 * `StartCheckingForProductRemoval` has the scheduler run the check once at start and then
 * repeatedly, using the configured interval and timeout. Each check reloads the product list from
 * the provider and replaces the observable collection rather than editing it. It raises
 * `OtherAntivirusProductsRemoved` whenever the refreshed list is empty, so the event repeats on
 * every run until `StopCheckingForProductRemoval` stops the scheduler. Before the first check
 * runs, `OtherAntivirusProducts` is null.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;
using Calvelix.Utilities.Scheduling;

namespace TelleRen.Setup.Models;

public class OtherAntivirusProductModel : PropertyChangedBase
{
    private readonly IScheduler _scheduler;
    private readonly AntivirusOnboardingOptions _options;
    private readonly IAntivirusProductsProvider _antivirusProductsProvider;

    private ObservableCollection<AntivirusProduct> _otherAntivirusProducts;

    public OtherAntivirusProductModel(
        IScheduler scheduler, AntivirusOnboardingOptions options,
        IAntivirusProductsProvider antivirusProductsProvider)
    {
        _scheduler = scheduler;
        _options = options;
        _antivirusProductsProvider = antivirusProductsProvider;
    }
    
    public event EventHandler OtherAntivirusProductsRemoved;

    public ObservableCollection<AntivirusProduct> OtherAntivirusProducts
    {
        get => _otherAntivirusProducts;
        private set => Set(ref _otherAntivirusProducts, value);
    }
    
    public Task StartCheckingForProductRemoval()
    {
        return _scheduler.ExecuteOnStartAndRepeatedly(_options.OtherProductCheckInterval, _options.OtherProductCheckTimeout,
            async _ => await CheckIfOtherAntivirusRemoved(), CheckIfOtherAntivirusRemoved
        );
    }

    public void StopCheckingForProductRemoval()
    {
        _scheduler.Stop();
    }

    private Task CheckIfOtherAntivirusRemoved()
    {
        FetchOtherAntivirusProducts();
        // Reads the collection just assigned by the fetch above, so it is never null at this
        // point.
        if (OtherAntivirusProducts.Count == 0)
        {
            OtherAntivirusProductsRemoved?.Invoke(this, EventArgs.Empty);
        }

        return Task.CompletedTask;
    }

    private void FetchOtherAntivirusProducts()
    {
        // A new collection instance replaces the old one on every run, so bound views rebind
        // rather than receive item-level changes.
        OtherAntivirusProducts = _antivirusProductsProvider.GetAntivirusProducts().ToObservableCollection();
        NotifyOfPropertyChange(nameof(OtherAntivirusProducts));
    }
}
