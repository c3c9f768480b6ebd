/*
 * Decides whether to show onboarding and which products it covers, then tells the UI by publishing
 * messages through the event aggregator. Start and StartSurvey both pass through
 * CanStartOnboarding first. Start then fetches products from the API using the device id and an
 * experiment-derived group, stores task configs, and keeps products that a product service reports
 * as available and that should be shown. Outside reset mode it also completes products already
 * onboarded and reports their tasks, then publishes StartOnboarding with what is left, or
 * EndOnboarding. Reset clears local onboarding data only after the API reset succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Models.Onboarding;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Subscriptions;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.Features.DynamicOnboarding.Mappers;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Infrastructure.DeviceInfo.Provider;
using Calvelix.Infrastructure.Onboarding;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.Services;

public class DynamicOnboardingService : IDynamicOnboardingService
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
    private readonly IEventAggregator _eventAggregator;
    private readonly IOnboardingApiClient _onboardingApiClient;
    private readonly IOnboardingRepository _onboardingRepository;
    private readonly IDynamicOnboardingSurveyService _dynamicOnboardingSurveyService;
    private readonly IDeviceInfoProvider _deviceInfoProvider;
    /// <summary>
    /// Each service supplies one product's details; all of them are queried together, and their
    /// product names are matched to API products ignoring case.
    /// </summary>
    private readonly IEnumerable<IProductOnboardingService> _productOnboardingServices;
    private readonly ISubscriptionManager _subscriptionManager;
    private readonly IExperimentStorage _experimentStorage;
    private readonly IDynamicOnboardingStateManager _dynamicOnboardingStateManager;
    /// <summary>
    /// Holds the last value passed to Start or StartSurvey so that Stop can echo it in
    /// EndOnboarding.
    /// </summary>
    private bool _isResetMode;

    public DynamicOnboardingService(IEventAggregator eventAggregator, IOnboardingRepository onboardingRepository, IOnboardingApiClient onboardingApiClient,
        IDynamicOnboardingSurveyService dynamicOnboardingSurveyService,
        IDeviceInfoProvider deviceInfoProvider, IEnumerable<IProductOnboardingService> productOnboardingServices,
        ISubscriptionManager subscriptionManager, IExperimentStorage experimentStorage,
        IDynamicOnboardingStateManager dynamicOnboardingStateManager)
    {
        _eventAggregator = eventAggregator;
        _onboardingRepository = onboardingRepository;
        _onboardingApiClient = onboardingApiClient;
        _dynamicOnboardingSurveyService = dynamicOnboardingSurveyService;
        _deviceInfoProvider = deviceInfoProvider;
        _productOnboardingServices = productOnboardingServices;
        _subscriptionManager = subscriptionManager;
        _experimentStorage = experimentStorage;
        _dynamicOnboardingStateManager = dynamicOnboardingStateManager;
    }

    public async Task Start(bool isResetMode = false)
    {
        try
        {
            // This is assigned before the gate check, so a call that CanStartOnboarding rejects
            // still changes what Stop reports.
            _isResetMode = isResetMode;

            if (!await CanStartOnboarding())
            {
                return;
            }

            _logger.Info($"Starting dynamic onboarding, isResetMode: {isResetMode}.");
            await StartOnboarding(isResetMode);
        }
        catch (Exception e)
        {
            // Exceptions are only logged, so callers see a completed task even when startup
            // failed.
            _logger.Error(e, $"Unexpected error occured while starting onboarding.");
        }
    }

    public async Task StartSurvey(bool isResetMode = false)
    {
        try
        {
            _isResetMode = isResetMode;
            
            if (!await CanStartOnboarding())
            {
                return;
            }
            
            _logger.Info($"Starting dynamic onboarding survey, isResetMode: {isResetMode}.");
            // If the survey questions were already shown, the survey is ended right away rather
            // than shown again.
            if (await _onboardingRepository.AreOnboardingSurveyQuestionsShown())
            {
                await _eventAggregator.PublishOnUIThreadAsync(new EndOnboardingSurvey(isResetMode));
                return;
            }
                
            _logger.Info("Onboarding survey questions are not shown yet. Starting onboarding survey.");
            await _dynamicOnboardingSurveyService.Start(isResetMode);
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Unexpected error occured while starting onboarding survey.");
        }
    }

    public async Task Stop()
    {
        _logger.Info("Stopping dynamic onboarding process.");
        await _eventAggregator.PublishOnUIThreadAsync(new EndOnboarding { IsResetMode = _isResetMode });
    }

    public async Task<Result> Reset()
    {
        _logger.Info("Onboarding reset mode is enabled. Cleaning all onbording data.");
        string deviceId = await _deviceInfoProvider.GetDeviceId();
        var resetResult = await _onboardingApiClient.ResetOnboarding(deviceId);
        // Local data is cleared and OnboardingReset is published only on API success; on failure
        // nothing local changes, and the caller gets the same result either way.
        await resetResult.OnSuccessAsync(async () =>
        {
            _logger.Info("Onboarding data is cleaned successfully in API.");
            await _onboardingRepository.ClearDynamicOnboardingData();
            await _eventAggregator.PublishOnUIThreadAsync(new OnboardingReset());
        });
        return resetResult;
    }

    public async Task CompleteOnboardingTask(OnboardingTask task)
    {
        _logger.Info($"Completing onboarding task: {task.Name} with id: {task.Id}.");
        // The task is marked complete locally before the API call, and it stays complete even if
        // that call fails, because SendCompletedStatusToApi only logs failures.
        task.Complete();
        await SendCompletedStatusToApi(task);
    }

    private async Task StartOnboarding(bool isResetMode)
    {
        _logger.Info($"Starting onboarding. isResetMode: {isResetMode}.");
        var result = await GetOnboardingDtoFromApi();
        if (result.IsFailed)
        {
            _logger.Warn($"Failed to get onboarding products. {result.Errors.FirstOrDefault()?.Message}");
            await _eventAggregator.PublishOnUIThreadAsync(new EndOnboarding { IsResetMode = isResetMode });
        }
        else
        {
            await result.OnSuccessAsync(async onboardingDto =>
            {
                var allProducts = await GetAvailableProducts(onboardingDto);
                // The order is available products, then showable ones, then completion by
                // preconditions outside reset mode, then dropping completed products.
                var nonCompletedProducts = GetNonCompletedProducts(await PrepareOnboardingProducts(isResetMode, allProducts));
                if (!nonCompletedProducts.Any())
                {
                    _logger.Warn("No onboarding products found.");
                    await _eventAggregator.PublishOnUIThreadAsync(new EndOnboarding { IsResetMode = isResetMode });
                    return;
                }
                        
                _logger.Info("Starting onboarding.");
                // The Day 1 flag comes from allProducts, but AnyDay1ProductsAvailable applies the
                // ShouldBeShown and IsCompleted checks itself.
                await _eventAggregator.PublishOnUIThreadAsync(new StartOnboarding(nonCompletedProducts, AnyDay1ProductsAvailable(allProducts)));
            });
        }
    }

    private async Task SendTasksCompletedByPreConditions(List<OnboardingProduct> onboardingProducts)
    {
        await CompleteProductsIfPreCheckConditionAreMet(onboardingProducts);
        // Any completed product passes this check, including one completed before this call.
        if (!onboardingProducts.Any(a => a.IsCompleted))
        {
            return;
        }

        // Every completed task in the list is sent, one request at a time, with no check of
        // whether it was reported before.
        foreach (var task in onboardingProducts.SelectMany(a => a.Tasks.Where(q => q.IsCompleted)))
        {
            await SendCompletedStatusToApi(task);
        }
    }

    private async Task<List<OnboardingProduct>> PrepareOnboardingProducts(bool isResetMode, List<OnboardingProduct> allProducts)
    {
        var onboardingProducts = GetShowableProducts(allProducts);
                
        // In reset mode, already-onboarded products are not auto-completed, so they stay visible.
        if (!isResetMode)
        {
            await SendTasksCompletedByPreConditions(onboardingProducts);
        }
                
        return onboardingProducts;
    }

    private static List<OnboardingProduct> GetNonCompletedProducts(IEnumerable<OnboardingProduct> onboardingProducts)
    {
        return onboardingProducts.Where(q => q.IsCompleted == false).ToList();
    }

    private async Task<List<OnboardingProduct>> GetAvailableProducts(List<OnboardingProductDto> onboardingDto)
    {
        await SaveTaskConfigs(onboardingDto);
        var onboardingProduct = ConvertDtoToEntities(onboardingDto);
        var productNamesWithSubscription = await GetAvailableProductNames();
        // Matching ignores case, so a detail named "backup" keeps an API product named "Backup";
        // products with no available detail are dropped.
        return onboardingProduct.Where(a => productNamesWithSubscription.Contains(a.Name, StringComparer.InvariantCultureIgnoreCase)).ToList();
    }

    private static List<OnboardingProduct> ConvertDtoToEntities(List<OnboardingProductDto> onboardingDto)
    {
        return onboardingDto.Select(q => q.ToEntityDay1()).ToList();
    }

    private async Task SaveTaskConfigs(List<OnboardingProductDto> dto)
    {
        // Only tasks that carry a Config are stored, and the repository is not called when there
        // are none.
        var configs = dto.SelectMany(a => a.Tasks)
            .Where(a=>a.Config!=null)
            .Select(a => a.ToEntity())
            .ToList();
        if (configs.Any())
        {
            await _onboardingRepository.SetOnboardingTasksConfigs(configs);
        }
    }

    private static List<OnboardingProduct> GetShowableProducts(IEnumerable<OnboardingProduct> products)
    {
        return products.Where(q => q.ShouldBeShown).ToList();
    }

    private async Task<Result<List<OnboardingProductDto>>> GetOnboardingDtoFromApi()
    {
        var deviceId = await _deviceInfoProvider.GetDeviceId();
        var onboardingGroup = await GetOnboardingGroup();
        return await _onboardingApiClient.GetOnboardingProducts(deviceId, onboardingGroup);
    }

    private async Task<string> GetOnboardingGroup()
    {
        var experiments = await _experimentStorage.GetExperiments();
        // For an experiment "OnboardingTest" with variant "B" this gives "OnboardingTest_B". The
        // last matching experiment wins, and the result is null when the storage returns null or
        // nothing matches.
        return experiments?.Where(a => a.ExperimentName.Contains("onboarding", StringComparison.InvariantCultureIgnoreCase)).Select(a => a.ExperimentName + "_" + a.Variant).LastOrDefault();
    }

    private async Task CompleteProductsIfPreCheckConditionAreMet(List<OnboardingProduct> onboardingProducts)
    {
        if (!onboardingProducts.Any())
        {
            return;
        }
            
        // The same details are fetched again here, separately from GetAvailableProductNames.
        var availableProducts = await GetAllProductDetailsAsync();
        if (!availableProducts.Any())
        {
            return;
        }

        foreach (var onboardingProduct in onboardingProducts)
        {
            // SingleOrDefault throws if two details share a name ignoring case; in the Start path
            // the exception reaches Start's catch and onboarding does not start.
            var product = availableProducts
                .SingleOrDefault(a => a.ProductName.Equals(onboardingProduct.Name, StringComparison.OrdinalIgnoreCase));
            // Only products that are not yet complete and that a service reports as already
            // onboarded are completed.
            if (product?.IsAlreadyOnboarded == true && onboardingProduct.IsCompleted == false)
            {
                onboardingProduct.Complete();
            }
        }
    }

    private async Task SendCompletedStatusToApi(OnboardingTask task)
    {
        var result = await _onboardingApiClient.CompleteOnboardingTasks(new CompleteOnboardingDto(task.ToDtoList()));
        // A failure is only logged; the method still completes normally.
        result.OnFailure(errors => _logger.Warn($"Failed to complete onboarding task {task.Name} with id {task.Id}. {errors?.FirstOrDefault()?.Message}"));
    }

    private async Task<List<string>> GetAvailableProductNames()
    {
        return (await GetAllProductDetailsAsync()).Where(a => a.IsAvailable).Select(q => q.ProductName).ToList();
    }

    private async Task<IEnumerable<OnboardingProductDetails>> GetAllProductDetailsAsync()
    {
        // All GetProductDetails calls run at once. If any of them faults, the await rethrows, and
        // with no services registered the result is empty.
        return await Task.WhenAll(_productOnboardingServices.Select(a => a.GetProductDetails()));
    }

    private async Task<bool> CanStartOnboarding()
    {
        // The active-onboarding check runs first, so the subscription is not queried while
        // onboarding is running.
        if (_dynamicOnboardingStateManager.IsOnboardingActive)
        {
            _logger.Info("Onboarding is active. Canceling onboarding start.");
            return false;
        }

        if (await _subscriptionManager.IsSubscriptionValid(false))
        {
            _logger.Info("Subscription is valid. Starting onboarding.");
            return true;
        }

        _logger.Info("Subscription is not valid. Canceling onboarding.");
        return false;
    }

    private static bool AnyDay1ProductsAvailable(List<OnboardingProduct> products)
    {
        // A product counts only when it should be shown, is not completed and is marked for Day 1
        // onboarding, all three at once.
        return products.Any(q => q is { ShouldBeShown: true, IsCompleted: false, IsDay1Onboarding: true });
    }
}
