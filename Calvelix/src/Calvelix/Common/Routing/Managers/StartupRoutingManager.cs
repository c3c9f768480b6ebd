/*
 * Handles LocationsInitialized by first routing to the VPN router, then, behind a one-shot flag,
 * sending RunStartupDeepLinkCommand through MediatR. Only when that command fails does it fall
 * back to the command-line check, opening the antivirus router if the arguments include /showAV.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Calvelix.Common.DeepLinks.Commands;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Locations.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;

namespace Calvelix.Common.Routing.Managers
{
    public class StartupRoutingManager : IHandle<LocationsInitialized>
    {
        private readonly IAppNavigator _appNavigator;
        private readonly IEnvironment _environment;
        private readonly IMediator _mediator;

        private readonly AtomicValue<bool> _isStartupRoutingAlreadyHandled = new AtomicValue<bool>(false);
        
        public StartupRoutingManager(IAppNavigator appNavigator, IEnvironment environment, IMediator mediator)
        {
            _appNavigator = appNavigator;
            _environment = environment;
            _mediator = mediator;
        }

        public async Task HandleAsync(LocationsInitialized message, CancellationToken cancellationToken)
        {
            string[] startupArgs = _environment.GetCommandLineArgs();
            
            // Routing to the VPN screen sits before the guard, so it happens on every
            // LocationsInitialized, not just the first.
            await RouteToMainScreen();

            // The deep-link step continues only when UpdateIfDifferent returns true; a false
            // result ends the call after the VPN routing.
            if (!_isStartupRoutingAlreadyHandled.UpdateIfDifferent(true))
            {
                return;
            }
            
            await _mediator
                .Send(new RunStartupDeepLinkCommand())
                .OnFailureAsync(async () =>
                {
                    await NavigateToAvIfNeeded(startupArgs);
                });
        }

        private async Task NavigateToAvIfNeeded(string[] startupArgs)
        {
            // Contains compares whole elements with ordinal string equality, so "/showAV" must
            // appear as its own argument with this exact casing; "/showav" or "/showAV=1" does not
            // match.
            if (startupArgs.Contains("/showAV"))
            {
                await _appNavigator.GoToRouter(RouterType.AntivirusMain);
            }
        }

        private async Task RouteToMainScreen()
        {
            await _appNavigator.GoToRouter(RouterType.Vpn);
        }
    }
}
