/*
 * Drives the second and final onboarding step of the web content blocker, where the user picks
 * categories to block. Categories are fetched from the hub client when the screen opens, and
 * earlier selections are restored from the shared onboarding state tracker. Each toggle writes the
 * applied IDs back to that tracker, whose state also feeds CanSave. Saving shows a loader and
 * sends an initialization command but does not finish the flow itself. The handled initialization
 * events close the loader, reset the tracker and move to settings, showing a toast on success or
 * an error dialog on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using FluentResults;
using MediatR;
using Reactive.Bindings;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Analytics.Models;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Features.WebContentBlocker.Analytics.Mappers;
using Calvelix.Features.WebContentBlocker.Commands;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Features.WebContentBlocker.Models;
using Calvelix.Features.WebContentBlocker.StateTrackers;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;
using Calvelix.Routing.Models;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.ToastNotifications;
using Calvelix.ToastNotifications.Models;
using Calvelix.ToastNotifications.ViewModels;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.ViewModels;
public class WebContentBlockerSelectCategoriesViewModel : AppScreen, IWithHeader,
    IHandle<WebContentBlockerInitialized>, IHandle<FailedToInitializeWebContentBlocker>, 
    IHandle<FailedToInitializeWebContentBlockerSettings>, IDisposable
{
    private readonly IAppNavigator _appNavigator;
    private readonly IMediator _mediator;
    private readonly IToastNotificationService _toastNotificationService;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IUserNotifier _userNotifier;
    private readonly IWebContentBlockerOnboardingStateTracker _onboardingStateTracker;
    private readonly IWebContentBlockerHubClient _webContentBlockerClient;
    /// <summary>
    /// Replaced as a whole by SetCategories through the notifying setter rather than edited item by
    /// item.
    /// </summary>
    private ObservableCollection<WebContentBlockerCategory> _webContentBlockerCategories;
    public WebContentBlockerSelectCategoriesViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController, IAppNavigator appNavigator,
        IMediator mediator, IToastNotificationService toastNotificationService,
        IDialogNotifier dialogNotifier, IUserNotifier userNotifier,
        IWebContentBlockerOnboardingStateTracker onboardingStateTracker,
        IWebContentBlockerHubClient webContentBlockerClient) : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        _mediator = mediator;
        _toastNotificationService = toastNotificationService;
        _dialogNotifier = dialogNotifier;
        _userNotifier = userNotifier;
        _onboardingStateTracker = onboardingStateTracker;
        _webContentBlockerClient = webContentBlockerClient;
        HeaderModel = new NavigationScreenHeaderModel
        {
            StepDetails = new StepDetails { CurrentStep = 2, TotalSteps = 2 },
            HeaderText = new StaticTranslation(UntranslatableTexts.StepTwoOfTwo),
            CloseAnalyticsModel = new AnalyticsModel { Action = "web_content_blocker_setup2", Label = "close" }
        };

        SaveCommand = new AsyncRelayCommand(Save);

        // True once the tracker holds at least one selected category ID, and false for an empty
        // list.
        CanSave = onboardingStateTracker.State.Select(a => a.SelectedCategoryIds.Any()).ToReadOnlyReactivePropertySlim();
    }
    public ObservableCollection<WebContentBlockerCategory> WebContentBlockerCategories
    { 
        get => _webContentBlockerCategories;
        private set => Set(ref _webContentBlockerCategories, value);
    }

    public AsyncRelayCommand SaveCommand { get; }

    public IReadOnlyReactiveProperty<bool> CanSave { get; }

    /// <summary>
    /// CanSave is the only subscription this screen keeps on the tracker state, so it is the only
    /// thing released here.
    /// </summary>
    public void Dispose() => CanSave.Dispose();

    public async Task HandleAsync(FailedToInitializeWebContentBlocker message, CancellationToken cancellationToken)
    {
        // Each outcome handler first closes the loader opened by Save, then resets the onboarding
        // tracker before navigating away.
        await _dialogNotifier.CloseLoader();
        await _onboardingStateTracker.ResetState();
        await _appNavigator.OpenScreen<WebContentBlockerSettingsViewModel>(RouterType.Settings);
        await _userNotifier.ShowProductDialog<WebContentBlockerErrorDialogViewModel>(ProductType.Settings,
            ["Failed to initialize WebContentBlocker"]);
    }

    public async Task HandleAsync(FailedToInitializeWebContentBlockerSettings message, CancellationToken cancellationToken)
    {
        await _dialogNotifier.CloseLoader();
        await _onboardingStateTracker.ResetState();
        // Unlike the other two handlers, this one goes to the settings router instead of opening
        // the settings screen directly.
        await _appNavigator.GoToRouter(RouterType.Settings);
        await _userNotifier.ShowProductDialog<WebContentBlockerErrorDialogViewModel>(ProductType.Settings,
            ["Failed to initialize WebContentBlocker settings"]);
    }

    public async Task HandleAsync(WebContentBlockerInitialized message, CancellationToken cancellationToken)
    {
        await _dialogNotifier.CloseLoader();
        await _onboardingStateTracker.ResetState();
        await _appNavigator.OpenScreen<WebContentBlockerSettingsViewModel>(RouterType.Settings);
        await _toastNotificationService.ShowInActive<TextNotificationViewModel, TextNotificationModel>(
            new TextNotificationModel("WebContentBlocker_IsNowActive", null));
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Rebuilds the full list of applied IDs on every call rather than sending a change, so the
    /// tracker mirrors the current checkboxes. The categories must already be loaded.
    /// </summary>
    public void SelectedCategoryChanged()
    {
        var selectedWebCategoryIds = _webContentBlockerCategories.Where(a => a.IsApplied).Select(a => a.Id).ToList();
        _onboardingStateTracker.UpdateSelectedCategoryIds(selectedWebCategoryIds);
    }

    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent("web_content_blocker_setup2").Forget();
        return Task.CompletedTask;
    }

    internal override async Task ScreenOpened() =>
        await LoadCategories();

    /// <summary>
    /// On a failed result OnSuccess skips SetCategories, leaving the collection as it was, which is
    /// null before the first successful load.
    /// </summary>
    private async Task LoadCategories() =>
        (await _webContentBlockerClient.GetWebContentBlockerCategories()).Map(a=> a.Select(q=> q.MapToModel())
            .ToList()).OnSuccess(SetCategories);

    private void SetCategories(List<WebContentBlockerCategory> a)
    {
        // Restores selections only when the tracker has some; otherwise each category keeps the
        // IsApplied value from its mapping. With stored IDs [3, 7] and categories 1 to 8, only 3
        // and 7 end up applied.
        if (_onboardingStateTracker.State.Value.SelectedCategoryIds.Any())
        {
            a.ForEach(q => q.IsApplied = _onboardingStateTracker.State.Value.SelectedCategoryIds.Contains(q.Id));
        }

        WebContentBlockerCategories = new ObservableCollection<WebContentBlockerCategory>(a);
    }

    private async Task Save()
    {
       // The loader is not closed here; one of the three HandleAsync methods closes it when an
       // initialization event arrives.
       await _dialogNotifier.ShowLoader();
        // Reads IsApplied from the displayed categories, not the tracker's ID list.
        var categories = WebContentBlockerCategories.Where(a => a.IsApplied).ToList();
        SendCategoriesSelectedAnalytics(categories);
        var webCategoryBlockIds = categories.Select(a => a.Id).ToList();
        // Setup always turns the blocker on, unprotected, using the device name chosen earlier in
        // onboarding and held by the tracker.
        var settings = new WebContentBlockerSettings
        {
            DeviceName = _onboardingStateTracker.State.Value.DeviceName,
            IsEnabled = true,
            BlockedWebCategoryIds = webCategoryBlockIds,
            IsProtected = false
        };
        await _mediator.Send(new InitializeWebContentBlockerCommand {Settings = settings});
    }

    private void SendCategoriesSelectedAnalytics(IList<WebContentBlockerCategory> categories)
    {
        // No analytics event is sent when no category is applied.
        if (!categories.Any())
        {
            return;
        }

        var analyticsLabel = CategoryMapper.ToAnalyticsLabel(categories);
        AnalyticsController.TriggerButtonClickEvent("web_content_blocker_setup2", analyticsLabel).Forget();
    }
}
