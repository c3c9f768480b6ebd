/*
 * Backs the appearance settings screen. On initialization it loads the stored dark-mode flag, and
 * DarkModeChanged events update it afterwards. ChangeTheme reads IsDarkMode when it is called, so
 * it saves and applies whatever the bound toggle holds at that moment.
 */
#region
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Utilities;
#endregion
namespace Calvelix.Settings.ViewModels;

public class AppAppearanceViewModel : AppScreen,
  IWithHeader,
  IHandle<DarkModeChanged>
{
  private readonly SettingsStorage _settingsStorage;
  private bool _isDarkMode;

  public AppAppearanceViewModel(
    IEventAggregator eventAggregator,
    IAnalyticsController analyticsController,
    SettingsStorage settingsStorage) : base(eventAggregator, analyticsController)
  {
    _settingsStorage = settingsStorage;
    HeaderModel = new NavigationScreenHeaderModel
    {
      HeaderText = GetTranslation("Settings_AppSettings_AppAppearance_Header")
    };
  }

  public bool IsDarkMode
  {
    get => _isDarkMode;
    set => Set(ref _isDarkMode, value);
  }

  public Task HandleAsync(DarkModeChanged message, CancellationToken cancellationToken)
  {
    IsDarkMode = message.IsOn;
    return Task.CompletedTask;
  }

  public NavigationScreenHeaderModel HeaderModel { get; }

  public async Task ChangeTheme()
  {
    // The save is awaited before the theme is applied, so the stored flag is written first. The
    // analytics event is started with Forget and not awaited, so it neither delays nor blocks
    // ThemeChanger.Set.
    await _settingsStorage.SaveDarkMode(IsDarkMode);

    AnalyticsController.TriggerEvent("ChangedSettings", "Theme",
      IsDarkMode ? "Dark" : "Light").Forget();

    ThemeChanger.Set(IsDarkMode);
  }

  internal override async Task InitializeAsync()
  {
    IsDarkMode = await _settingsStorage.GetIsDarkMode();
  }
}
