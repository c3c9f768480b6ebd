/*
 * Wraps each screen opened on the modal router in a NavigationScreenViewModel and activates that
 * wrapper as the conductor's item. The base class is given RouterType.Modal. When it reports an
 * opened screen, OnScreenOpened builds a NavigationScreenModel from the new screen's optional
 * header and footer and the router's stack depth. The view-model provider then creates the wrapper
 * from that model.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.Routing.ViewModels;
using Calvelix.Routing;
using Calvelix.Routing.Models;

namespace Calvelix.Common.NavigationScreens.ViewModels
{
    public class ModalConductorViewModel : MainConductorViewModelBase
    {
        private readonly IViewModelProvider _viewModelProvider;

        /// <summary>
        /// Empty, so no screen types are listed as exempt from closing.
        /// </summary>
        protected override Type[] ScreensNotToClose { get; } = [];

        public ModalConductorViewModel(IGlobalRouter globalRouter, IViewModelProvider viewModelProvider) : base(globalRouter, RouterType.Modal)
        {
            _viewModelProvider = viewModelProvider;
        }

        protected override Task OnActivate() => Task.CompletedTask;

        protected override async Task OnScreenOpened(OpenedEventArgs opened)
        {
            var withFooter = opened.NewScreen as IWithFooter;
            var withHeader = opened.NewScreen as IWithHeader;
            // The exit type is enum value 2 when either the incoming screen or the one it replaces
            // is IMinimizable, and 1 otherwise.
            var exitType = (NavigationScreenExitType)(opened.NewScreen is IMinimizable || opened.PreviousScreen is IMinimizable ? 2 : 1);

            // The back button shows only when more than one screen is stacked, e.g. a second modal
            // pushed over the first. Footer and header stay null for screens that lack those
            // interfaces.
            var model = new NavigationScreenModel
            {
                ScreenType = NavigationScreenType.Modal,
                ExitType = exitType,
                Content = opened.NewScreen,
                IsBackButtonVisible = Router.TotalStackedScreens > 1,
                Footer = withFooter?.FooterModel,
                Header = withHeader?.HeaderModel
            };

            var navigationScreen = CreateGenericCustomScreen(model);

            await ActivateItemAsync(navigationScreen);
        }
        private NavigationScreenViewModel CreateGenericCustomScreen(NavigationScreenModel model) => _viewModelProvider.GetForView<NavigationScreenViewModel>(model);
    }
}
