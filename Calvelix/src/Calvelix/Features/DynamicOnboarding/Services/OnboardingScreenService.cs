/*
 * Builds an ordered list of onboarding screens from a list of products and walks a single cursor,
 * `_currentScreen`, through it. The list has a start screen, then the screens of each product from
 * the first product screen service that recognizes that product, then a completed screen.
 * `GetStartScreen` must run first, since it fills the list, resets progress and sets the cursor.
 * The navigation, skip and complete methods then act on the cursor or on every screen sharing its
 * ProductId, and replace that product's entry in `OnboardingProductProgresses`. `Close` stops the
 * dynamic onboarding service and clears the progress entries.
 */
using NLog;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.ViewModels.Common;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.Services;

public class OnboardingScreenService : IOnboardingScreenService
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IDynamicOnboardingService _dynamicOnboardingService;
    private readonly IEnumerable<IProductOnboardingScreenService> _productOnboardingScreenServices;

    public OnboardingScreenService(
        IDynamicOnboardingService dynamicOnboardingService,
        IEnumerable<IProductOnboardingScreenService> productOnboardingScreenServices)
    {
        _dynamicOnboardingService = dynamicOnboardingService;
        _productOnboardingScreenServices = productOnboardingScreenServices;
    }

    public List<OnboardingProductProgress> OnboardingProductProgresses { get; } = new();

    private List<OnboardingScreen> _onboardingScreens = new();
    private OnboardingScreen? _currentScreen;
    /// <summary>
    /// Filters lazily on each use, so the result always follows the current cursor; when the cursor
    /// is null, screens are matched against a null ProductId.
    /// </summary>
    private IEnumerable<OnboardingScreen> CurrentProductScreens => _onboardingScreens.Where(a => a.ProductId == _currentScreen?.ProductId);

    public async Task<OnboardingScreen?> GetStartScreen(List<OnboardingProduct> onboardingProducts)
    {
        // Mapping adds one progress entry per prepared product, so clearing first keeps repeated
        // starts from duplicating entries.
        OnboardingProductProgresses.Clear();
        _onboardingScreens = await MapOnboardingProductsToOnboardingScreens(onboardingProducts);
        // The mapped list always holds at least the start and completed screens, so the cursor
        // lands on the start screen.
        _currentScreen = _onboardingScreens.FirstOrDefault();
        return _currentScreen;
    }

    public async Task<OnboardingScreen?> GetNextScreen()
    {
        if (_currentScreen == null)
        {
            await Close();
            return null;
        }

        // The predicate passes over screens already marked Completed or Skipped by the skip and
        // complete methods.
        _currentScreen = _onboardingScreens.NextOf(_currentScreen, 
            a => a.Status is not (OnboardingScreenStatuses.Completed or OnboardingScreenStatuses.Skipped));
        if (_currentScreen == null)
        {
            await Close();
            return null;
        }

        // Reaching a product's first screen starts its progress and reaching its last finishes it;
        // a product with one screen gets Start and then Finish in the same call.
        if (_currentScreen == CurrentProductScreens.First())
        {
            UpdateProgress(a => OnboardingProductProgresses[a].Start());
        }

        if (_currentScreen == CurrentProductScreens.Last())
        {
            UpdateProgress(a => OnboardingProductProgresses[a].Finish());
        }

        return _currentScreen;
    }

    public async Task<OnboardingScreen?> GetPreviousScreen()
    {
        if (_currentScreen == null)
        {
            await Close();
            return null;
        }

        // Unlike forward navigation, no status filter is given here, so the previous screen may be
        // one that was completed or skipped; Rollback runs on it before it becomes current.
        OnboardingScreen? prevScreen = _onboardingScreens.PreviousOf(_currentScreen);
        if (prevScreen == null)
        {
            // From the start screen there is nothing earlier, so the flow is closed.
            _logger.Error("No previous screen found. Can't show previous screen.");

            await Close();
            return null;
        }

        prevScreen.Rollback();
        _currentScreen = prevScreen;
        return _currentScreen;
    }

    /// <summary>
    /// Skips the current product screens
    /// </summary>
    /// <param name="completePreviousScreens">Will complete all the skipped screens that is before current screen. Set to false, if you don`t want to explicitly complete the skipped screens.</param>
    /// <returns>Returns last product screen</returns>
    public OnboardingScreen? GetProductLastScreen(bool completePreviousScreens)
    {
        // Progress is disabled first, while the cursor still points at the product being skipped.
        UpdateProgress(a => OnboardingProductProgresses[a].Disable());
        if (completePreviousScreens)
        {
            // The list is materialized because the loop reassigns `_currentScreen`, which the
            // filter reads. Each screen becomes current so that `CompleteCurrentScreen` also sends
            // its task. For example, with screens A, B and C and the cursor on A, screens A and B
            // are completed and C is left.
            foreach (OnboardingScreen? screen in _onboardingScreens.Where(a => a.ProductId == _currentScreen?.ProductId).SkipLast(1).ToList())
            {
                _currentScreen = screen;
                CompleteCurrentScreen();
            }
        }
        else
        {
            _onboardingScreens.Where(a => a.ProductId == _currentScreen?.ProductId)
                .SkipLast(1)
                .ForEach(a => a.Skip());
        }

        // We take last screen of the product
        OnboardingScreen? lastScreen = _onboardingScreens.LastOrDefault(a =>
            a.ProductId == _currentScreen?.ProductId &&
            a.Status != OnboardingScreenStatuses.Completed &&
            a.Status != OnboardingScreenStatuses.Skipped);

        // Every earlier screen of the product was just completed or skipped, so only the final
        // screen can match. If it is already done, the cursor stays where the loop left it.
        if (lastScreen != null)
        {
            _currentScreen = lastScreen;
            UpdateProgress(a => OnboardingProductProgresses[a].Finish());
        }

        return _currentScreen;
    }

    /// <summary>
    /// Skips all the product screens (including current screen)
    /// </summary>
    public void SkipAllProductScreens()
    {
        // The cursor does not move; the next `GetNextScreen` call passes over these now-skipped
        // screens.
        Guid? skippedProductId = _currentScreen?.ProductId;
        _onboardingScreens
            .Where(a => a.ProductId == skippedProductId)
            .ForEach(a => a.Skip());

        UpdateProgress(a => OnboardingProductProgresses[a].Finish().Disable());
    }

    public Task CompleteCurrentScreen()
    {
        // The task completion is started with Forget and not awaited, so this method returns an
        // already completed task.
        _currentScreen?.Complete();
        if (_currentScreen?.Task != null)
        {
            _dynamicOnboardingService.CompleteOnboardingTask(_currentScreen.Task).Forget();
        }

        // Once every screen of the product is Completed, its progress entry is disabled and then
        // marked complete.
        if (AreAllProductScreensCompleted())
        {
            UpdateProgress(a => OnboardingProductProgresses[a].Disable());
            UpdateProgress(a => OnboardingProductProgresses[a].Complete());
        }

        return Task.CompletedTask;
    }

    public async Task Close()
    {
        // The service is stopped before the progress entries are cleared.
        await _dynamicOnboardingService.Stop();
        OnboardingProductProgresses.Clear();
    }

    /// <summary>
    /// Will complete all remaining screens for active product.
    /// </summary>
    public void CompleteAllProductScreens()
    {
        Guid? completedProductId = _currentScreen?.ProductId;
        _onboardingScreens.Where(a => a.ProductId == completedProductId)
            .ForEach(a => a.Complete());

        // All of the product's screens are completed first, then its progress entry is disabled,
        // completed and finished in that order.
        UpdateProgress(a => OnboardingProductProgresses[a].Disable().Complete().Finish());
    }
    
    /// <summary>
    /// Will complete all screens for active product except last.
    /// </summary>
    public void CompleteAllExceptLastProductScreens()
    {
        Guid? completedProductId = _currentScreen?.ProductId;
        _onboardingScreens
            .Where(a => a.ProductId == completedProductId)
            .SkipLast(1)
            .ForEach(a => a.Complete());

        // The progress entry is marked complete and finished even though the product's last screen
        // keeps its status.
        UpdateProgress(a => OnboardingProductProgresses[a].Disable().Complete().Finish());
    }

    private bool AreAllProductScreensCompleted()
    {
        return CurrentProductScreens.All(a => a.Status == OnboardingScreenStatuses.Completed);
    }

    private void UpdateProgress(Func<int, OnboardingProductProgress> a)
    {
        // Without a current ProductId there is no progress entry to update.
        if (_currentScreen?.ProductId == null)
        {
            return;
        }

        // The index is -1 when no progress entry was added for this product, and then nothing
        // happens. The delegate's return value is stored back into the list.
        int screenProgressIndex = OnboardingProductProgresses.FindIndex(s => s.ProductId == _currentScreen.ProductId);
        if (screenProgressIndex != -1)
        {
            OnboardingProductProgresses[screenProgressIndex] = a(screenProgressIndex);
        }
    }

    private async Task<List<OnboardingScreen>> MapOnboardingProductsToOnboardingScreens(List<OnboardingProduct> onboardingProducts)
    {
        List<OnboardingScreen> screens = new();

        AddStartScreen(screens);
        // Each product's screens are appended to the shared list after the start screen and before
        // the completed screen.
        await onboardingProducts.ForEachAsync(1, async product =>
        {
            await PrepareProductOnboardingScreens(_productOnboardingScreenServices, product, screens);
        });

        AddCompletedScreen(screens);

        return screens;
    }

    private static void AddCompletedScreen(List<OnboardingScreen> screens)
    {
        screens.Add(new OnboardingScreen(typeof(OnboardingCompletedViewModel), null));
    }

    private async Task PrepareProductOnboardingScreens(
        IEnumerable<IProductOnboardingScreenService> screenServices,
        OnboardingProduct product,
        List<OnboardingScreen> screens)
    {
        // The first service claiming the product is used; if none does, the product gets no
        // screens and no progress entry.
        IProductOnboardingScreenService? productScreenService = screenServices.FirstOrDefault(a => a.IsProductOnboarding(product));
        if (productScreenService == null)
        {
            _logger.Error($"Product screen service not found for the product: {product.Name}");
            return;
        }

        // The context is initialized before the screens are requested.
        await productScreenService.InitializeContext();
        screens.AddRange(productScreenService.GetScreens(product));
        InitializeProductProgressList(product);
    }

    private void InitializeProductProgressList(OnboardingProduct product)
    {
        OnboardingProductProgresses.Add(InitializeProductProgress(product));
    }

    private static OnboardingProductProgress InitializeProductProgress(OnboardingProduct product)
    {
        return new OnboardingProductProgress { Name = product.Name, ProductId = product.Id };
    }

    private static void AddStartScreen(List<OnboardingScreen> screens)
    {
        screens.Add(new OnboardingScreen(typeof(StartOnboardingViewModel), null));
    }
}
