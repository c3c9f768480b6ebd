using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Anonymous.Authentication.Messages;
using Calvelix.Common.Messages;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Network;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Resiliency.Options;

namespace Calvelix.Anonymous.Start.Managers;

/// <summary>
/// The app's start once the shell shows the start screen loading (AppInitialized): the user the
/// stored token belongs to is signed in (UserLoggedIn routes to the home screen); without one the
/// start screen shows the login. Then the restriction checks start, on their interval.
/// </summary>
public class StartupLoginManager : IHandle<AppInitialized>
{
    private readonly IUserManager _userManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IRestrictedModeCheckScheduler _restrictedModeCheckScheduler;
    private readonly INetworkObserver _networkObserver;
    private readonly RestrictedModeOptions _restrictedModeOptions;

    public StartupLoginManager(
        IUserManager userManager,
        IEventAggregator eventAggregator,
        IRestrictedModeCheckScheduler restrictedModeCheckScheduler,
        INetworkObserver networkObserver,
        RestrictedModeOptions restrictedModeOptions)
    {
        _userManager = userManager;
        _eventAggregator = eventAggregator;
        _restrictedModeCheckScheduler = restrictedModeCheckScheduler;
        _networkObserver = networkObserver;
        _restrictedModeOptions = restrictedModeOptions;
    }

    public async Task HandleAsync(AppInitialized message, CancellationToken cancellationToken)
    {
        var user = await _userManager.GetUserDetails(isAppStart: true);
        if (!user.HasValue)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ShowLoginMessage(), cancellationToken);
        }

        await _restrictedModeCheckScheduler.Start(_restrictedModeOptions.RestrictedModeCheckInterval,
            _networkObserver.IsNetworkAvailable);
    }
}
