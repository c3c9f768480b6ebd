/*
 * Reports a cancel click for the login-with-code screen by watching screen-closed messages rather
 * than code in the screen itself.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.LoginWithCode.ViewModels;
using Calvelix.Routing.Events;
using Calvelix.Utilities;

namespace Calvelix.Analytics;

/// <summary>
/// Centralizes UI analytics events that can't be detected in particular screen's code
/// </summary>
public class NavigationAnalytics : IHandle<ScreenClosed>
{
    private readonly IAnalyticsController _analyticsController;

    public NavigationAnalytics(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public Task HandleAsync(ScreenClosed message, CancellationToken cancellationToken)
    {
        // Only a back navigation away from LoginCodeDisplayViewModel counts as a cancel. Closing
        // that screen any other way, or going back from any other screen, sends nothing.
        if (message.ClosedScreen is LoginCodeDisplayViewModel && message.IsGoBack)
        {
            _analyticsController
                .TriggerButtonClickEvent("LogInWithCodeCancel")
                .Forget();
        }

        // The event is not awaited, so the handler completes at once.
        return Task.CompletedTask;
    }
}
