/*
 * Hosts the screens of the settings area and starts its router at SettingsViewModel on activation.
 * Each screen the router opens is activated here. A screen that implements IWithHeader is first
 * wrapped in a generic navigation screen carrying its header, optional footer and back-button
 * state.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.ViewModels;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace Calvelix.Settings.ViewModels;

public class SettingsConductorViewModel : MainConductorViewModelBase
{
    private readonly IViewModelProvider _viewModelProvider;

    /// <summary>
    /// The array is empty, so no screen type is listed as one to keep open.
    /// </summary>
    protected override Type[] ScreensNotToClose { get; } = Array.Empty<Type>();

    public SettingsConductorViewModel(IGlobalRouter globalRouter, IViewModelProvider viewModelProvider)
        : base(globalRouter, RouterType.Settings) => _viewModelProvider = viewModelProvider;


    protected override async Task OnActivate()
    {
        await Router.StartFrom<SettingsViewModel>();
    }

    protected override async Task OnScreenOpened(OpenedEventArgs opened)
    {
        // Example: NotificationSettingsViewModel implements IWithHeader, so it is wrapped; a
        // screen without that interface is activated as it is.
        var newScreen = opened.NewScreen is not IWithHeader
            ? opened.NewScreen : CreateGenericNavigationScreen(opened.NewScreen);

        await ActivateItemAsync(newScreen);
    }

    private NavigationScreenViewModel CreateGenericNavigationScreen(Screen screen)
    {
        var screenWithHeader = screen as IWithHeader;
        // The footer is optional; Footer is null when the screen does not implement IWithFooter.
        var screenWithFooter = screen as IWithFooter;

        var screenModel = new NavigationScreenModel
        {
            ScreenType = NavigationScreenType.Regular,
            ExitType = NavigationScreenExitType.None,
            Content = screen,
            IsBackButtonVisible = Router.TotalStackedScreens > 1,
            Footer = screenWithFooter?.FooterModel,
            Header = screenWithHeader?.HeaderModel
        };

        return _viewModelProvider.GetForView<NavigationScreenViewModel>(screenModel);
    }
}
