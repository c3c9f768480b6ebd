/*
 * Runs the dynamic onboarding lifecycle in response to application events. On login it resets the
 * onboarding service first if the options force a reset, then starts the survey. When the survey
 * completes or is ended, it starts onboarding only if the VPN hub connector reports a connection.
 * When availability changes to disconnected, it stops onboarding. A timer started in the
 * constructor also requests the survey again at the configured interval, so the survey is started
 * both on login and periodically.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Options;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;

namespace Calvelix.OverlayOnboarding.Service;

public class OnboardingStartupManager : IHandle<UserLoggedIn>,
    IHandle<OnboardingSurveyCompleted>,
    IHandle<EndOnboardingSurvey>,
    IHandle<VpnServiceAvailabilityChanged>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IDynamicOnboardingService _dynamicOnboardingService;
    private readonly ITimerObsolete _timer;
    private readonly IVpnHubConnector _vpnHubConnector;
    private readonly DynamicOnboardingOptions _options;

    public OnboardingStartupManager(IDynamicOnboardingService dynamicOnboardingService, IVpnHubConnector vpnHubConnector,
        DynamicOnboardingOptions options, ITimerObsolete timer)
    {
        _dynamicOnboardingService = dynamicOnboardingService;
        _vpnHubConnector = vpnHubConnector;
        _timer = timer;
        _options = options;
        // The timer starts as soon as the manager is built, so periodic survey requests run even
        // before any UserLoggedIn message arrives.
        ConfigureDynamicOnboardingRefresh(options);
    }

    public async Task HandleAsync(EndOnboardingSurvey message, CancellationToken cancellationToken)
    {
        await StartOnboarding(message.IsResetMode);
    }

    public async Task HandleAsync(OnboardingSurveyCompleted message, CancellationToken cancellationToken)
    {
        await StartOnboarding(message.IsResetMode);
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // The reset runs before StartSurvey so that the survey starts from cleared onboarding
        // state.
        if (_options.ForceOnboardingReset)
        {
            await _dynamicOnboardingService.Reset();
        }

        await _dynamicOnboardingService.StartSurvey();
    }

    public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Regaining the connection does nothing here; only a lost connection stops onboarding, and
        // a later survey event is needed to start it again.
        if (message.IsConnected)
        {
            return;
        }
        await _dynamicOnboardingService.Stop();
    }

    private void ConfigureDynamicOnboardingRefresh(DynamicOnboardingOptions options)
    {
        _timer.Start(options.OnboardingRefreshInterval, async () => await _dynamicOnboardingService.StartSurvey());
    }

    private async Task StartOnboarding(bool isResetMode)
    {
        // Without a connection the start request is dropped with a warning and is not retried.
        if (_vpnHubConnector.IsConnected())
        {
            await _dynamicOnboardingService.Start(isResetMode);
        }
        else
        {
            _logger.Warn("Background service is not connected. Onboarding cannot be started.");
        }
    }
}
