/*
 * Drives the main app settings screen: version text, update status, theme label, language, and
 * crash-report and culture lists taken from a state tracker. InitializeAsync seeds the values from
 * the culture, appearance and update observers, and the event handlers keep them current
 * afterwards. Both update events store their title, changelog and release stage in private fields,
 * which UpdateNowCommand later passes to the changelog dialog. Setting Language saves and applies
 * the culture, and RefreshLocalization rebuilds every text that comes from the Texts resources, so
 * it runs again after each language change.
 */
#region
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Common.StateTracking;
using Calvelix.Dialogs.ChangeLog;
using Calvelix.Dialogs.ChangeLog.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Domain.Updates;
using Calvelix.Domain.Updates.Events;
using Calvelix.Features.PublicBetaTesting.ViewModels;
using Calvelix.Settings.Observers;
using Calvelix.Settings.StateTrackers.States;
using Calvelix.Utilities;
using Calvelix.Utilities.AppVersion.Models;
#endregion
namespace Calvelix.Settings.ViewModels;

public class AppSettingsViewModel : AppScreen,
  IWithHeader,
  IHandle<LanguageChanged>,
  IHandle<ApplicationUpdateNeeded>,
  IHandle<DarkModeChanged>,
  IHandle<ApplicationUpdateAvailable>
{
  private readonly IAppAppearanceObserver _appAppearanceObserver;
  private readonly IAppUpdateObserver _appUpdateObserver;
  private readonly ICultureController _cultureController;
  private readonly ICultureObserver _cultureObserver;
  private readonly IDialogNotifier _dialogNotifier;
  private readonly ISettingsStorage _settingsStorage;
  private readonly IAppNavigator _appNavigator;
  private bool _isUpdateAvailable;
  /// <summary>
  /// Initial status text, shown until an update event or InitializeAsync reports an update.
  /// </summary>
  private string _newVersionText = Texts.MyAccountScreen_NewVersionText_UsingLatestVersion;
  /// <summary>
  /// Last known dark-mode flag. It is used only to choose the theme label in RefreshSelectedTheme.
  /// </summary>
  private bool _isDark;
  private CultureInfo _language;
  private string _versionText;
  /// <summary>
  /// These three fields are filled only by RefreshUpdateAvailable. Until then they keep their
  /// default values, and UpdateNow passes them to the dialog as they are.
  /// </summary>
  private string _newVersionTitle;
  private string _newVersionChangelog;
  private ReleaseStage _releaseStage;
  private string _selectedTheme;

  public AppSettingsViewModel(
    IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    ISettingsStorage settingsStorage,
    IDialogNotifier dialogNotifier,
    ICultureController cultureController,
    IAppAppearanceObserver appAppearanceObserver,
    ICultureObserver cultureObserver,
    IAppUpdateObserver appUpdateObserver,
    IAppNavigator appNavigator,
    BetaTestingNavigationViewModel betaTestingNavigationViewModel,
    IStateTracker<AppSettingsState> appSettingsStateTracker) : base(eventAggregator, analyticsController)
  {
    _settingsStorage = settingsStorage;
    _dialogNotifier = dialogNotifier;
    _cultureController = cultureController;
    _appAppearanceObserver = appAppearanceObserver;
    _cultureObserver = cultureObserver;
    _appNavigator = appNavigator;
    _appUpdateObserver = appUpdateObserver;
    BetaTestingNavigationViewModel = betaTestingNavigationViewModel;
    HeaderModel = new NavigationScreenHeaderModel
    {
      HeaderText = GetTranslation("Settings_AppSettings_Header")
    };
    UpdateNowCommand = new AsyncRelayCommand(UpdateNow);
    // Both properties are projections of the tracker's state stream. They are registered with the
    // base Disposable so their subscriptions are released together with the screen.
    SendCrashReportsToggle =
      appSettingsStateTracker.State.Select(a => a.SendCrashReportsEnabled).ToReadOnlyReactivePropertySlim()
        .AddTo(Disposable);
    AvailableCultures =
      appSettingsStateTracker.State.Select(a => a.AvailableCultures).ToReadOnlyReactivePropertySlim()
        .AddTo(Disposable);
  }

  public IAsyncRelayCommand UpdateNowCommand { get; }

  public IReadOnlyReactiveProperty<bool> SendCrashReportsToggle { get; }

  public IReadOnlyReactiveProperty<List<CultureInfo>> AvailableCultures { get; }

  public string VersionText
  {
    get => _versionText;
    set => Set(ref _versionText, value);
  }

  public bool IsUpdateAvailable
  {
    get => _isUpdateAvailable;
    set => Set(ref _isUpdateAvailable, value);
  }

  public string NewVersionText
  {
    get => _newVersionText;
    set => Set(ref _newVersionText, value);
  }

  public string SelectedTheme
  {
    get => _selectedTheme;
    set => Set(ref _selectedTheme, value);
  }

  public CultureInfo Language
  {
    get => _language;
    set
    {
      // Set returns true only when the value actually changes, so assigning the same culture again
      // saves nothing. ChangeLanguage runs with Forget, so the setter returns before the culture
      // is saved or applied.
      if (Set(ref _language, value))
        ChangeLanguage(value).Forget();
    }
  }

  public BetaTestingNavigationViewModel BetaTestingNavigationViewModel { get; }

  public Task HandleAsync(ApplicationUpdateAvailable message, CancellationToken cancellationToken)
  {
    // Both update events share the same refresh, so whichever event arrives last decides the
    // details the changelog dialog shows.
    RefreshUpdateAvailable(message.Title, message.Description, message.ReleaseStage);
    return Task.CompletedTask;
  }

  public Task HandleAsync(ApplicationUpdateNeeded message, CancellationToken cancellationToken)
  {
    RefreshUpdateAvailable(message.Title, message.Description, message.ReleaseStage);
    return Task.CompletedTask;
  }

  public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
  {
    // Only the cached flag and the label change here. This screen applies no theme itself.
    _isDark = message.IsOn;
    RefreshSelectedTheme();
    return Task.CompletedTask;
  }

  public Task HandleAsync(LanguageChanged message, CancellationToken cancellationToken)
  {
    // Re-reads the Texts resources so the labels switch to the new language.
    RefreshLocalization();
    return Task.CompletedTask;
  }

  public NavigationScreenHeaderModel HeaderModel { get; }

  public async Task ShowAppearanceSettings()
  {
    await _appNavigator.OpenScreen<AppAppearanceViewModel>();
  }

  public async Task ToggleSendCrashReports()
  {
    // Saves the opposite of the current value. The toggle itself changes only when the tracker's
    // state stream emits the new setting.
    await _settingsStorage.SaveSendCrashReports(!SendCrashReportsToggle.Value);
  }

  internal override async Task ScreenOpened()
  {
    // Forwards the screen-opened notification to the beta testing child view model.
    await BetaTestingNavigationViewModel.ScreenOpened();
  }

  internal override Task ActivateAsync()
  {
    AnalyticsController.TriggerScreenViewEvent("SettingsApp").Forget();
    return Task.CompletedTask;
  }

  internal override Task InitializeAsync()
  {
    // This assigns the property, not the field, so on first initialization the change from null
    // runs the setter's save-and-apply for the observed culture.
    Language = _cultureObserver.Current;
    // Set before RefreshLocalization so that the first theme label matches the observed mode.
    _isDark = _appAppearanceObserver.IsDarkMode;

    RefreshLocalization();

    // Only the update-needed state is checked here. An update that is available but not needed
    // appears only once its event arrives.
    if (_appUpdateObserver.IsUpdateNeeded)
    {
      var updateInfo = _appUpdateObserver.UpdateInfo;
      RefreshUpdateAvailable(updateInfo.Title, updateInfo.Description, updateInfo.ReleaseStage);
    }

    return Task.CompletedTask;
  }

  private async Task UpdateNow()
  {
    // Opens the changelog dialog with the update details stored by the most recent update event or
    // by InitializeAsync.
    await _dialogNotifier.Show<ChangelogDialogViewModel>(ProductType.General,
      new ChangelogDialogModel
      {
        Version = _newVersionTitle,
        Changelog = _newVersionChangelog,
        ReleaseStage = _releaseStage
      });
  }

  private async Task ChangeLanguage(CultureInfo culture)
  {
    // The culture is saved before it is applied.
    await _cultureController.SaveCurrentCulture(culture);
    _cultureController.ChangeCulture(culture);
  }

  private void RefreshLocalization()
  {
    var currentVersion = Assembly.GetEntryAssembly()?.GetName().Version;

    VersionText = string.Format(CultureInfo.InvariantCulture,
      Texts.MyAccountScreen_CurrentVersionText,
      $"{currentVersion?.Major}.{currentVersion?.Minor}.{currentVersion?.Build}");

    NewVersionText = _isUpdateAvailable
      ? Texts.MyAccountScreen_UpdateAvailableText
      : Texts.MyAccountScreen_NewVersionText_UsingLatestVersion;

    RefreshSelectedTheme();
  }

  private void RefreshUpdateAvailable(string title, string description, ReleaseStage releaseStage)
  {
    // Nothing in this class sets the flag back to false, so once an update is reported the screen
    // keeps showing it.
    IsUpdateAvailable = true;
    NewVersionText = Texts.MyAccountScreen_UpdateAvailableText;
    _newVersionTitle = title;
    _newVersionChangelog = description;
    _releaseStage = releaseStage;
  }

  private void RefreshSelectedTheme()
  {
    // The Texts values are read at call time, which is why RefreshLocalization calls this method
    // again after a language change.
    SelectedTheme = _isDark ? Texts.DarkMode : Texts.LightMode;
  }
}
