/*
 * Turns a list of onboarding products into one ordered sequence of screens and walks a user
 * through it, keeping one progress entry per product in step with the current screen.
 * GetStartScreen must run first: it rebuilds the sequence as a start screen, then the screens from
 * the first product screen service that claims each product, then a completed screen, and it
 * resets progress. The navigation and completion methods share the current screen, and their
 * progress updates touch only that screen's product. When navigation finds no screen to move to,
 * Close stops the onboarding service and clears progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Features.DynamicOnboarding.Enums;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Features.DynamicOnboarding.ViewModels.Common;
using Calvelix.Utilities;
using NLog;

namespace Calvelix.Features.DynamicOnboarding.Services;

public class OnboardingUsabilityFixesScreenService : IOnboardingScreenService
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IDynamicOnboardingService _dynamicOnboardingService;
    private readonly IEnumerable<IProductOnboardingScreenService> _productOnboardingScreenServices;
    /// <summary>
    /// Null before GetStartScreen or when the sequence is empty; the start and completed screens
    /// are built without a product id.
    /// </summary>
    private OnboardingScreen _currentScreen;
    private List<OnboardingScreen> _onboardingScreens = new();

    public List<OnboardingProductProgress> OnboardingProductProgresses { get; } = new();

    public OnboardingUsabilityFixesScreenService(IDynamicOnboardingService dynamicOnboardingService,
        IEnumerable<IProductOnboardingScreenService> productOnboardingScreenServices)
    {
        _dynamicOnboardingService = dynamicOnboardingService;
        _productOnboardingScreenServices = productOnboardingScreenServices;
    }

    /// <summary>
    /// Recomputed on every access, so it follows whichever screen is current at that moment.
    /// </summary>
    private IEnumerable<OnboardingScreen> CurrentProductScreens =>
        _onboardingScreens.Where(a => a.ProductId == _currentScreen?.ProductId);

    public async Task<OnboardingScreen> GetStartScreen(List<OnboardingProduct> onboardingProducts)
    {
        // Cleared before mapping because mapping adds one entry for each product that a screen
        // service accepts.
        OnboardingProductProgresses.Clear();

        _onboardingScreens = await MapOnboardingProductsToOnboardingScreens(onboardingProducts);
        _currentScreen = _onboardingScreens.FirstOrDefault();

        return _currentScreen;
    }

    public async Task<OnboardingScreen> GetNextScreen()
    {
        if (!_onboardingScreens.Any())
        {
            await Close();
            return null;
        }

        if (_currentScreen == null)
        {
            await Close();
            return null;
        }

        // Screens already marked Completed or Skipped by the bulk methods are passed over here.
        _currentScreen = _onboardingScreens.NextOf(_currentScreen,
            a => a.Status != OnboardingScreenStatuses.Completed &&
                 a.Status != OnboardingScreenStatuses.Skipped);

        if (_currentScreen == null)
        {
            await Close();
            return null;
        }

        // Entering a product's first screen starts its progress, and entering its last finishes
        // it; a product with a single screen gets both, Start then Finish.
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

    public async Task<OnboardingScreen> GetPreviousScreen()
    {
        if (_currentScreen == null)
        {
            await Close();
            return null;
        }

        // No status filter applies here, and Rollback lets the earlier screen be shown again even
        // if it was completed or skipped.
        var screen = _onboardingScreens.PreviousOf(_currentScreen);

        if (screen == null)
        {
            _logger.Error($"No previous screen found. Can't show previous screen.");
            await Close();
            return null;
        }

        screen.Rollback();
        _currentScreen = screen;

        return _currentScreen;
    }
    
    /// <summary>
    /// For one product's screens A, B, C with A current: with completePreviousScreens true, A and B
    /// are completed in turn through CompleteCurrentScreen, so their tasks are reported; otherwise
    /// A and B are skipped. C then becomes current and the product's progress is finished, unless C
    /// was already completed or skipped, in which case the current screen is returned unchanged.
    /// </summary>
    public OnboardingScreen GetProductLastScreen(bool completePreviousScreens)
    {
        UpdateProgress(a => OnboardingProductProgresses[a].Disable());
        
        if (completePreviousScreens)
        {
            // ToList takes a snapshot because the loop reassigns _currentScreen, which the Where
            // filter reads.
            foreach (var screen in _onboardingScreens.Where(a => a.ProductId == _currentScreen?.ProductId).SkipLast(1).ToList())
            {
                _currentScreen = screen;
                CompleteCurrentScreen();
            }
        }
        else
        {
            _onboardingScreens
                .Where(a => a.ProductId == _currentScreen?.ProductId)
                .SkipLast(1)
                .ForEach(a => a.Skip());
        }

        var newCurrentScreen = _onboardingScreens.LastOrDefault(a =>
            a.ProductId == _currentScreen?.ProductId
            && a.Status != OnboardingScreenStatuses.Completed
            && a.Status != OnboardingScreenStatuses.Skipped);

        if (newCurrentScreen == null)
        {
            return _currentScreen;
        }

        _currentScreen = newCurrentScreen;

        UpdateProgress(a => OnboardingProductProgresses[a].Finish());

        return _currentScreen;
    }

    public void SkipAllProductScreens()
    {
        var skippedProductId = _currentScreen?.ProductId;

        _onboardingScreens
            .Where(a => a.ProductId == skippedProductId)
            .ForEach(a => a.Skip());

        // Finish and Disable are chained, and UpdateProgress stores the returned value back at the
        // product's index.
        UpdateProgress(a => OnboardingProductProgresses[a].Finish().Disable());
    }

    /// <summary>
    /// Completes current onboarding screen. Also calls task completion if necessary.
    /// </summary>
    public Task CompleteCurrentScreen()
    {
        _currentScreen?.Complete();

        if (_currentScreen?.Task != null)
        {
            // Task completion starts without being awaited, so this method returns before the
            // service finishes, and any failure goes unobserved here.
            _dynamicOnboardingService.CompleteOnboardingTask(_currentScreen.Task).Forget();
        }

        // Only when every screen of the product is completed are its progress entries disabled and
        // marked complete, in two separate updates.
        if (AreAllProductScreensCompleted())
        {
            UpdateProgress(a => OnboardingProductProgresses[a].Disable());
            UpdateProgress(a => OnboardingProductProgresses[a].Complete());
        }

        return Task.CompletedTask;
    }

    public async Task Close()
    {
        await _dynamicOnboardingService.Stop();
        OnboardingProductProgresses.Clear();
    }

    public void CompleteAllProductScreens()
    {
        var completedProductId = _currentScreen?.ProductId;
        
        _onboardingScreens
            .Where(a => a.ProductId == completedProductId)
            .ForEach(a => a.Complete());
        
        UpdateProgress(a => OnboardingProductProgresses[a].Disable().Complete().Finish());
    }

    public void CompleteAllExceptLastProductScreens()
    {
        var completedProductId = _currentScreen?.ProductId;

        _onboardingScreens
            .Where(a => a.ProductId == completedProductId)
            .SkipLast(1)
            .ForEach(a => a.Complete());
        
        UpdateProgress(a => OnboardingProductProgresses[a].Disable().Complete().Finish());
    }

    private bool AreAllProductScreensCompleted()
    {
        return CurrentProductScreens.All(a => a.Status == OnboardingScreenStatuses.Completed);
    }

    /// <summary>
    /// Replaces the current product's progress entry with the value the update returns. Nothing
    /// happens when the current screen has no product id, or when no entry matches, such as after
    /// Close has cleared the list. The local named productId holds a list index.
    /// </summary>
    private void UpdateProgress(Func<int, OnboardingProductProgress> progressUpdate)
    {
        if (_currentScreen?.ProductId == null)
        {
            return;
        }
        
        var productId = OnboardingProductProgresses
            .FindIndex(s => s.ProductId == _currentScreen.ProductId);

        if (productId != -1)
        {
            OnboardingProductProgresses[productId] = progressUpdate(productId);
        }
    }

    private async Task<List<OnboardingScreen>> MapOnboardingProductsToOnboardingScreens(
        List<OnboardingProduct> onboardingProducts)
    {
        var screens = new List<OnboardingScreen>();
        AddStartScreen(screens);

        // Every product callback appends to the same screens list and progress list, placing all
        // product screens between the start and completed screens.
        await onboardingProducts.ForEachAsync(1, async product =>
        {
            await PrepareProductOnboardingScreens(_productOnboardingScreenServices, product, screens);
        });

        AddCompletedScreen(screens);

        return screens;
    }

    private static void AddCompletedScreen(List<OnboardingScreen> screens)
    {
        screens.Add(new OnboardingScreen(typeof(OnboardingCompletedUsabilityFixesViewModel)));
    }

    private async Task PrepareProductOnboardingScreens(IEnumerable<IProductOnboardingScreenService> screenServices, OnboardingProduct product,
        List<OnboardingScreen> screens)
    {
        // Products that no service accepts add neither screens nor a progress entry.
        var screenService = screenServices.FirstOrDefault(a => a.IsProductOnboarding(product));

        if (screenService == null)
        {
            return;
        }

        // The context is initialized before GetScreens builds the screens.
        await screenService.InitializeContext();
        screens.AddRange(screenService.GetScreens(product));
        InitializeProductProgressList(product);
    }

    private void InitializeProductProgressList(OnboardingProduct product)
    {
        OnboardingProductProgresses.Add(InitializeProductProgress(product));
    }

    private static OnboardingProductProgress InitializeProductProgress(OnboardingProduct product)
    {
        return new OnboardingProductProgress
        {
            Name = product.Name,
            ProductId = product.Id
        };
    }

    private static void AddStartScreen(List<OnboardingScreen> screens)
    {
        screens.Add(new OnboardingScreen(typeof(StartOnboardingUsabilityFixesViewModel)));
    }
}
