/*
 * Runs the web content blocker settings screen. When the screen opens it loads categories,
 * settings and blocker state from the hub client, exposes them as reactive properties the view
 * binds to, and sends mediator commands to save, lock, unlock and restart. The last loaded or
 * applied settings are kept as a baseline in _webContentBlockerSettings; edits live only in the
 * reactive properties until a save, and the event handlers either patch that baseline or reset the
 * properties from it. While the screen is locked with two-factor authentication, saving is a round
 * trip: Save asks for a code with the Saving purpose, and the code-submitted event then sends the
 * apply command built from the properties as they are at that moment. The applied and error events
 * close the loader, reset the properties from the settings they carry and hide the footer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using NLog;
using Calvelix.Domain.Analytics;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Features.WebContentBlocker.Analytics.Controllers;
using Calvelix.Features.WebContentBlocker.Commands;
using Calvelix.Features.WebContentBlocker.Mappers;
using Calvelix.Features.WebContentBlocker.Models;
using Calvelix.Routing.Models;
using Calvelix.Settings.ViewModels;
using Calvelix.Utilities;
using Calvelix.Utilities.Reactive;
using IDisposable = System.IDisposable;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Features.WebContentBlocker.Events;
using Calvelix.Infrastructure.Features.WebContentBlocker.Clients;
using IAsyncRelayCommand = CommunityToolkit.Mvvm.Input.IAsyncRelayCommand;
using CompositeDisposable = Reactive.Bindings.Disposables.CompositeDisposable;
using Calvelix.ServiceContracts.WebContentBlocker.Events;

namespace Calvelix.Features.WebContentBlocker.ViewModels;

public class WebContentBlockerSettingsViewModel : AppScreen,
                                                  IWithHeader,
                                                  IWithConfirmation,
                                                  IHandle<WebContentBlockerSettingsApplied>,
                                                  IHandle<WebContentBlockerErrorOccured>,
                                                  IHandle<TwoFactorAuthenticationChanged>,
                                                  IHandle<TwoFactorAuthenticationCodeSubmitted>,
                                                  IHandle<WebContentBlockerRemoved>,
                                                  IHandle<WebContentBlockerDeviceNameUpdated>,
                                                  IHandle<WebContentBlockerCategoriesUpdated>,
                                                  IHandle<WebContentBlockerDeviceProtectionSettingUpdated>,
                                                  IHandle<WebContentBlockerStateChanged>,
                                                  IHandle<TwoFactorAuthenticationCanceled>,
                                                  IDisposable
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Owns every reactive property and derived projection created in the constructor, so Dispose
    /// releases them all at once.
    /// </summary>
    private readonly CompositeDisposable _compositeDisposable = new();
    private readonly IMediator _mediator;
    private readonly IUserNotifier _userNotifier;
    private readonly IDialogNotifier _dialogNotifier;
    private readonly IWebContentBlockerSettingsAnalyticsController _webContentBlockerSettingsAnalyticsController;
    private readonly IAppNavigator _appNavigator;
    private readonly IWebContentBlockerHubClient _webContentBlockerClient;

    /// <summary>
    /// Baseline used to revert edits and to detect unsaved changes. It stays null until
    /// LoadSettings succeeds or an applied or error event supplies settings, and several handlers
    /// skip updating it while it is null.
    /// </summary>
    private WebContentBlockerSettings _webContentBlockerSettings;

    public WebContentBlockerSettingsViewModel(IEventAggregator eventAggregator,
                                              IAnalyticsController analyticsController,
                                              IMediator mediator,
                                              IUserNotifier userNotifier,
                                              IDialogNotifier dialogNotifier,
                                              IWebContentBlockerSettingsAnalyticsController
                                                  webContentBlockerSettingsAnalyticsController,
                                              IAppNavigator appNavigator,
                                              IWebContentBlockerHubClient webContentBlockerClient)
        : base(eventAggregator, analyticsController)
    {
        _mediator = mediator;
        _userNotifier = userNotifier;
        _dialogNotifier = dialogNotifier;
        _webContentBlockerSettingsAnalyticsController = webContentBlockerSettingsAnalyticsController;
        _appNavigator = appNavigator;
        _webContentBlockerClient = webContentBlockerClient;

        // The header shows the translated screen title together with a fixed, untranslated beta
        // badge.
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(nameof(Texts.Settings_WebContentBlockerSettings_Header)),
            BadgeText = new StaticTranslation(UntranslatableTexts.Beta_Badge_Text)
        };

        FeatureInfoTitle = GetTranslation(nameof(Texts.Settings_WebContentBlocker_InfoDescription1));

        // Each command wraps a private async method; the view triggers the flows through these.
        Toggle2FaCommand = new AsyncRelayCommand(Toggle2Fa);
        ToggleWebContentBlockerCommand = new AsyncRelayCommand(ToggleWebContentBlocker);
        RenameDeviceCommand = new AsyncRelayCommand(ShowRenameDeviceDialog);
        OpenYourDevicesPageCommand = new AsyncRelayCommand(OpenYourDevicesPage);
        SaveCommand = new AsyncRelayCommand(Save);
        RestartWebContentBlockerCommand = new AsyncRelayCommand(RestartWebContentBlockerAsync);

        // Adding each property to _compositeDisposable ties its lifetime to this view model's
        // Dispose.
        DeviceName = new ReactivePropertySlim<string>(string.Empty).AddTo(_compositeDisposable);
        IsLockedWith2Fa = new ReactivePropertySlim<bool>().AddTo(_compositeDisposable);
        IsFooterVisible = new ReactivePropertySlim<bool>().AddTo(_compositeDisposable);
        HasError = new ReactivePropertySlim<bool>().AddTo(_compositeDisposable);
        // Starts with a null value until LoadCategories succeeds, so readers of this list must
        // cope with null, as BuildWebContentBlockerSettings and SendCategoryChangeAnalytics do
        // with ?. operators.
        WebContentBlockerCategories
            = new ReactivePropertySlim<List<WebContentBlockerCategory>>().AddTo(_compositeDisposable);
        IsWebContentBlockerEnabled = new ReactivePropertySlim<bool>().AddTo(_compositeDisposable);

        // These three read-only projections are recomputed each time IsLockedWith2Fa changes. When
        // it is true they give the locked title and description with an "unlock" action text; when
        // it is false they give the unlocked texts with a "lock" action.
        SettingsLockTitle = IsLockedWith2Fa.Select(a =>
                                                       a
                                                           ? GetTranslation(nameof(Texts
                                                                                       .WebContentBlocker_SettingsLocked_Title))
                                                           : GetTranslation(nameof(Texts
                                                                                       .WebContentBlocker_SettingsUnlocked_Title)))
                                           .ToReadOnlyReactivePropertySlim()
                                           .AddTo(_compositeDisposable);
        SettingsLockDescription = IsLockedWith2Fa.Select(a =>
                                                             a
                                                                 ? GetTranslation(nameof(Texts
                                                                                         .WebContentBlocker_SettingsLocked_Description))
                                                                 : GetTranslation(nameof(Texts
                                                                                             .WebContentBlocker_SettingsUnlocked_Description)))
                                                 .ToReadOnlyReactivePropertySlim()
                                                 .AddTo(_compositeDisposable);
        SettingsLockActionText
            = IsLockedWith2Fa.Select(a => a
                                              ? GetTranslation(nameof(Texts.Settings_WebContentBlocker_Unlock))
                                              : GetTranslation(nameof(Texts.Settings_WebContentBlocker_Lock)))
                             .ToReadOnlyReactivePropertySlim()
                             .AddTo(_compositeDisposable);
    }

    public IAsyncRelayCommand Toggle2FaCommand { get; }

    public IAsyncRelayCommand ToggleWebContentBlockerCommand { get; }

    public IAsyncRelayCommand RenameDeviceCommand { get; }

    public IAsyncRelayCommand OpenYourDevicesPageCommand { get; }

    public IAsyncRelayCommand SaveCommand { get; }
    public IAsyncRelayCommand RestartWebContentBlockerCommand { get; }

    public ITranslation FeatureInfoTitle { get; }

    public IReactiveProperty<List<WebContentBlockerCategory>> WebContentBlockerCategories { get; }

    public IReactiveProperty<bool> IsFooterVisible { get; }

    public IReactiveProperty<bool> IsLockedWith2Fa { get; }

    public IReactiveProperty<string> DeviceName { get; }

    public IReactiveProperty<bool> HasError { get; }

    public IReactiveProperty<bool> IsWebContentBlockerEnabled { get; }

    public IReadOnlyReactiveProperty<ITranslation> SettingsLockDescription { get; }

    public IReadOnlyReactiveProperty<ITranslation> SettingsLockTitle { get; }

    public IReadOnlyReactiveProperty<ITranslation> SettingsLockActionText { get; }

    public void Dispose()
    {
        _compositeDisposable.Dispose();
    }

    public Task HandleAsync(TwoFactorAuthenticationCanceled message, CancellationToken cancellationToken)
    {
        // A canceled code prompt must undo whatever the user edited while waiting, so the screen
        // is reset to the last known settings, if any were loaded.
        if (_webContentBlockerSettings is not null)
        {
            SetActualSettings(_webContentBlockerSettings);
        }

        return Task.CompletedTask;
    }

    public Task HandleAsync(TwoFactorAuthenticationChanged message, CancellationToken cancellationToken)
    {
        // Only the lock flag is updated here, not the baseline. ShouldShowSaveSettingsDialog
        // ignores IsProtected, so the stale baseline value cannot raise the unsaved-changes
        // dialog.
        IsLockedWith2Fa.Value = message.IsProtected;
        _logger.Info($"LockedWith2Fa status changed: {message.IsProtected}");
        return Task.CompletedTask;
    }

    public async Task HandleAsync(TwoFactorAuthenticationCodeSubmitted message, CancellationToken cancellationToken)
    {
        // Toggle2Fa sets the Locking or Unlocking purpose and Save sets Saving. For Saving, the
        // settings are built when the code arrives, so they reflect the properties at that moment
        // rather than when Save was pressed. Any other purpose throws.
        switch (message.Purpose)
        {
            case TwoFactorAuthenticationRequestPurpose.Locking:
                await _mediator.Send(new EnableTwoFactorAuthenticationCommand
                {
                    Code = message.Code
                }, cancellationToken);
                break;
            case TwoFactorAuthenticationRequestPurpose.Unlocking:
                await _mediator.Send(new DisableTwoFactorAuthenticationCommand
                {
                    Code = message.Code
                }, cancellationToken);
                break;
            case TwoFactorAuthenticationRequestPurpose.Saving:
                await _mediator.Send(new ApplyWebContentBlockerSettingsCommand
                {
                    Settings = BuildWebContentBlockerSettings(), Code = message.Code
                }, cancellationToken);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(message), $"Unhandled type: {message.Purpose}");
        }
    }

    public Task HandleAsync(WebContentBlockerCategoriesUpdated message, CancellationToken cancellationToken)
    {
        if (_webContentBlockerSettings is not null)
        {
            // The baseline's blocked ids become the ids of the categories marked as applied in the
            // message. For example, categories A (applied) and B (not applied) give [A].
            _webContentBlockerSettings = _webContentBlockerSettings with
            {
                BlockedWebCategoryIds = message.Categories.Where(a => a.IsApplied)
                                               .Select(a => a.Id)
                                               .ToList()
            };
        }

        // Replaces the displayed list with fresh models, so any category toggles not yet saved are
        // lost.
        WebContentBlockerCategories.Value
            = message.Categories.Select(WebContentBlockerSettingsMapper.MapToModel).ToList();
        return Task.CompletedTask;
    }

    public Task HandleAsync(WebContentBlockerDeviceNameUpdated message, CancellationToken cancellationToken)
    {
        if (_webContentBlockerSettings is not null)
        {
            // Same pattern as the category update: the baseline is patched only if it exists,
            // while the bound property is always set.
            _webContentBlockerSettings = _webContentBlockerSettings with
            {
                DeviceName = message.DeviceName
            };
        }

        DeviceName.Value = message.DeviceName;
        return Task.CompletedTask;
    }

    public Task HandleAsync(WebContentBlockerDeviceProtectionSettingUpdated message, CancellationToken cancellationToken)
    {
        if (_webContentBlockerSettings is not null)
        {
            _webContentBlockerSettings = _webContentBlockerSettings with
            {
                IsProtected = message.IsProtected
            };
        }

        // Unlike the TwoFactorAuthenticationChanged handler, this also records the new protection
        // state in the baseline.
        IsLockedWith2Fa.Value = message.IsProtected;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(WebContentBlockerErrorOccured message, CancellationToken cancellationToken)
    {
        await _dialogNotifier.CloseLoader();
        _logger.Error("Error on applying web content blocker settings. Error: " + message.ErrorMessage);

        // The event carries the settings to fall back to. The properties and the baseline are both
        // reset from them, and the footer is hidden, just as after a successful apply.
        var settings = WebContentBlockerSettingsMapper.MapToModel(message.Settings);
        SetActualSettings(settings);
        DisableFooter();
    }

    public async Task HandleAsync(WebContentBlockerRemoved message, CancellationToken cancellationToken)
    {
        if (_webContentBlockerSettings is not null)
        {
            // Unsaved edits are reverted before leaving for the general settings screen, so no
            // leftover changes remain on this view model.
            SetActualSettings(_webContentBlockerSettings);
        }

        await _appNavigator.OpenScreen<SettingsViewModel>(RouterType.Settings);
    }

    public async Task HandleAsync(WebContentBlockerSettingsApplied message, CancellationToken cancellationToken)
    {
        _logger.Info($"Web content blocker settings applied: {message.Settings}");
        await _dialogNotifier.CloseLoader();

        var settings = WebContentBlockerSettingsMapper.MapToModel(message.Settings);
        SetActualSettings(settings);

        DisableFooter();
    }

    public Task HandleAsync(WebContentBlockerStateChanged message, CancellationToken cancellationToken)
    {
        // The property pattern is false for a null message as well as for HasError being false.
        SetHasError(message is { HasError: true });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Called before navigating away, with the navigation to continue. With no unsaved differences
    /// it navigates at once; otherwise the dialog decides whether routingAction runs.
    /// </summary>
    public async Task RoutingConfirmationAction(Func<Task> routingAction)
    {
        if (!ShouldShowSaveSettingsDialog())
        {
            await routingAction();
            return;
        }

        await ShowSaveSettingsDialog(routingAction);
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public void EnableFooter()
    {
        // Within this class the footer is made visible only here; saves, toggles, applied events
        // and error events all hide it.
        IsFooterVisible.Value = true;
    }

    public void DisableFooter()
    {
        IsFooterVisible.Value = false;
    }

    internal override async Task ScreenOpened()
    {
        // Categories load before settings, then the error state. The sync commands are not
        // awaited, so ScreenOpened completes without waiting for them to finish.
        await LoadCategoriesAndSettings();
        await LoadWebContentBlockerState();
        SyncWebContentBlockerData().Forget();
    }

    internal override Task InitializeAsync()
    {
        return Task.CompletedTask;
    }

    private async Task OpenYourDevicesPage()
    {
        _webContentBlockerSettingsAnalyticsController.SendOpenYourDevicesAnalytics().Forget();
        await PublishMessageSilently(new ShowBrowserMessage(LinkType
                                                                .WebContentBlockerDeviceManagement));
    }

    private async Task SyncWebContentBlockerData()
    {
        // Category sync finishes before settings sync starts, because each Send is awaited in
        // turn.
        await _mediator.Send(new SyncWebContentBlockerCategoriesCommand());
        await _mediator.Send(new SyncWebContentBlockerSettingCommand());
    }

    private async Task LoadCategoriesAndSettings()
    {
        await LoadCategories();
        await LoadSettings();
    }

    private async Task LoadSettings()
    {
        // Map converts only a successful payload to the model. On failure OnSuccess does nothing,
        // so the baseline can stay null, which turns off both the revert paths and the
        // unsaved-changes check.
        var settings = (await _webContentBlockerClient.GetWebContentBlockerSettings()).Map(a
                                                                                               => a
                                                                                                   .MapToModel());

        settings.OnSuccess(a =>
                           {
                               _webContentBlockerSettings = a;
                               // The applied state of each category comes from the category load,
                               // not from BlockedWebCategoryIds, so the two loads fill separate
                               // parts of the screen.
                               DeviceName.Value = _webContentBlockerSettings.DeviceName;
                               IsWebContentBlockerEnabled.Value = _webContentBlockerSettings.IsEnabled;
                               IsLockedWith2Fa.Value = _webContentBlockerSettings.IsProtected;
                           });
    }

    private async Task LoadCategories()
    {
        var categories
            = (await _webContentBlockerClient.GetWebContentBlockerCategories())
                .Map(a => a.Select(q => q.MapToModel()).ToList());

        categories.OnSuccess(a =>
                             {
                                 WebContentBlockerCategories.Value = a;
                             });
    }

    private async Task LoadWebContentBlockerState()
    {
        var result = await _webContentBlockerClient.GetWebContentBlockerState();
        // A failed state request leaves HasError unchanged; a success with a null payload clears
        // it, because the pattern then fails.
        result.OnSuccess(a =>
                         {
                             SetHasError(a is { HasError: true });
                         });
    }

    /// <summary>
    /// Every true value sends the stopped-working analytics, whether it comes from the initial load
    /// or from each state change event that reports an error, so repeated events send repeated
    /// analytics.
    /// </summary>
    private void SetHasError(bool a)
    {
        HasError.Value = a;

        if (a)
        {
            _webContentBlockerSettingsAnalyticsController.SendWebContentBlockerStoppedWorkingAnalytics(seenFromSettings: true).Forget();
        }
    }

    private async Task ToggleWebContentBlocker()
    {
        // Analytics receives the enabled flag as it stands when the command runs.
        _webContentBlockerSettingsAnalyticsController.SendStateChangeAnalytics(IsWebContentBlockerEnabled.Value)
                                                     .Forget();

        // If the flag is false here, pending category edits are reset to the baseline first, so
        // switching the blocker off does not also save those category changes.
        if (!IsWebContentBlockerEnabled.Value && _webContentBlockerSettings is not null)
        {
            RevertCategoryChanges(_webContentBlockerSettings.BlockedWebCategoryIds);
        }

        DisableFooter();
        await Save();
    }

    /// <summary>
    /// ToList copies only the list, so the IsApplied flags are changed on the existing category
    /// objects. Assigning the new list gives the property a different reference, which makes it
    /// notify observers. Example: baseline [A] with A shown unticked and B ticked ends with A
    /// ticked and B unticked.
    /// </summary>
    private void RevertCategoryChanges(List<Guid> a)
    {
        var originalBlockedCategoryIds = a;
        var revertibleCategories = WebContentBlockerCategories.Value.ToList();
        revertibleCategories.ForEach(q => q.IsApplied = originalBlockedCategoryIds.Contains(q.Id));
        WebContentBlockerCategories.Value = revertibleCategories;
    }

    private async Task RestartWebContentBlockerAsync()
    {
        _webContentBlockerSettingsAnalyticsController.SendRestartWebContentBlockerAnalytics(restartingFromSettings: true).Forget();

        // The loader stays up while the restart command is sent and awaited.
        await _dialogNotifier.ShowLoaderWhile(async () =>
                                              {
                                                  await _mediator
                                                      .Send(new RestartWebContentBlockerCommand());
                                              });
    }

    private Task ShowSaveSettingsDialog(Func<Task> routingAction)
    {
        // The primary action saves without running routingAction, so saving here does not go on
        // with the navigation. The secondary action navigates without reverting the properties.
        // The activate and close callbacks only send analytics.
        return _userNotifier.ShowProductDialog(ProductType.Settings,
                                               new()
                                               {
                                                   MainText = Texts.SaveChangesQuestion,
                                                   Description = Texts.WebContentBlocker_SaveChangesDialogDescription,
                                                   Type = DialogIconType.Info,
                                                   PrimaryAction = (Texts.Save, async () =>
                                                   {
                                                       _webContentBlockerSettingsAnalyticsController
                                                           .SendSaveSettingsAnalytics().Forget();
                                                       await Save();
                                                   }),
                                                   SecondaryAction = (Texts.DiscardChanges, async () =>
                                                   {
                                                       _webContentBlockerSettingsAnalyticsController
                                                           .SendDiscardChangesAnalytics().Forget();
                                                       await routingAction();
                                                   }),
                                                   ActivateAction = () =>
                                                                    {
                                                                        _webContentBlockerSettingsAnalyticsController
                                                                            .SendUnsavedChangesAnalytics().Forget();

                                                                        return Task.CompletedTask;
                                                                    },
                                                   CloseAction = () =>
                                                                 {
                                                                     _webContentBlockerSettingsAnalyticsController
                                                                         .SendBackToEditingAnalytics().Forget();
                                                                 }
                                               });
    }

    private bool ShouldShowSaveSettingsDialog()
    {
        // With no baseline loaded there is nothing to compare, so navigation never asks for
        // confirmation.
        if (_webContentBlockerSettings is null)
        {
            return false;
        }

        // The current lock flag is copied into the baseline copy before the equality check, so a
        // different lock state alone never counts as an unsaved change; only the name, the enabled
        // flag and the category ids can.
        var settingsToCompare = BuildWebContentBlockerSettings();
        return !(_webContentBlockerSettings with { IsProtected = settingsToCompare.IsProtected })
            .Equals(settingsToCompare);
    }

    private void SetActualSettings(WebContentBlockerSettings a)
    {
        // The properties are set first and the baseline is assigned last. RevertCategoryChanges
        // reads the ids from the argument, not from the old baseline.
        IsWebContentBlockerEnabled.Value = a.IsEnabled;
        IsLockedWith2Fa.Value = a.IsProtected;
        DeviceName.Value = a.DeviceName;
        RevertCategoryChanges(a.BlockedWebCategoryIds);

        _webContentBlockerSettings = a;
    }

    private async Task Save()
    {
        // Runs before the save, while the baseline still holds the previous ids to compare
        // against.
        SendCategoryChangeAnalytics();

        // When locked, nothing is applied yet: a code is requested with the Saving purpose, and
        // the apply command is sent later by the TwoFactorAuthenticationCodeSubmitted handler.
        // When unlocked, the settings are applied at once with an empty code.
        if (IsLockedWith2Fa.Value)
        {
            await _dialogNotifier.ShowLoaderWhile(async () =>
                                                  {
                                                      await _mediator.Send(new
                                                          TriggerTwoFactorAuthenticationCommand
                                                          {
                                                              Purpose = TwoFactorAuthenticationRequestPurpose
                                                                  .Saving
                                                          });
                                                  });
        }
        else
        {
            await _dialogNotifier.ShowLoaderWhile(async () =>
                                                  {
                                                      await _mediator.Send(new
                                                          ApplyWebContentBlockerSettingsCommand
                                                          {
                                                              Settings = BuildWebContentBlockerSettings(), Code = ""
                                                          });
                                                  });
        }
    }

    private WebContentBlockerSettings BuildWebContentBlockerSettings()
    {
        // This is null when categories never loaded, and that null is passed on as
        // BlockedWebCategoryIds.
        var appliedCategories = WebContentBlockerCategories.Value?.Where(a => a.IsApplied)
                                                           .Select(a => a.Id)
                                                           .ToList();

        return new WebContentBlockerSettings
        {
            DeviceName = DeviceName.Value,
            IsEnabled = IsWebContentBlockerEnabled.Value,
            BlockedWebCategoryIds = appliedCategories,
            IsProtected = IsLockedWith2Fa.Value
        };
    }

    private async Task Toggle2Fa()
    {
        // The lock state is captured before anything is awaited, so the purpose matches the state
        // when the button was pressed: locked leads to Unlocking, unlocked to Locking. Analytics
        // gets the requested target state, !isLocked.
        var isLocked = IsLockedWith2Fa.Value;

        _webContentBlockerSettingsAnalyticsController.Send2FaAnalytics(!isLocked).Forget();

        await _dialogNotifier.ShowLoaderWhile(async () =>
                                              {
                                                  await _mediator.Send(new TriggerTwoFactorAuthenticationCommand
                                                  {
                                                      Purpose = isLocked
                                                          ? TwoFactorAuthenticationRequestPurpose.Unlocking
                                                          : TwoFactorAuthenticationRequestPurpose.Locking
                                                  });
                                              });
    }

    private async Task ShowRenameDeviceDialog()
    {
        _webContentBlockerSettingsAnalyticsController.SendEditDeviceNameAnalytics().Forget();

        // The current device name is passed to the rename dialog as its argument.
        await _userNotifier.ShowProductDialog<WebContentBlockerRenameDeviceDialogViewModel>(ProductType.Settings,
                                                                                            [DeviceName.Value]);
    }

    private void SendCategoryChangeAnalytics()
    {
        // A null category list counts as no applied categories.
        var appliedCategories = WebContentBlockerCategories.Value?.Where(a => a.IsApplied).ToList() ?? new();
        var appliedCategoriesArray = new HashSet<Guid>(appliedCategories.Select(a => a.Id));

        // The set comparison ignores order and duplicates: shown [B, A] against baseline [A, B]
        // counts as unchanged and sends nothing. A null baseline is treated as an empty list, so
        // any applied category counts as a change.
        if (appliedCategoriesArray.SetEquals(_webContentBlockerSettings?.BlockedWebCategoryIds ?? new List<Guid>()))
        {
            return;
        }

        _webContentBlockerSettingsAnalyticsController.SendCategoryChangeAnalytics(appliedCategories).Forget();
    }
}
