/*
 * Blocks every custom notification while the state manager reports onboarding as active, and lets
 * all through otherwise; the flag is read synchronously and wrapped in a completed task to fit the
 * asynchronous rule interface.
 */
using System.Threading.Tasks;
using Calvelix.Common.Notifications.CustomNotifications.Rules;
using Calvelix.Common.Notifications.CustomNotifications.ViewModels;
using Calvelix.Features.DynamicOnboarding.Managers;

namespace Calvelix.Features.DynamicOnboarding.Rules;

public class DynamicOnboardingNotificationRule : ICustomNotificationNotifierRule
{
    private readonly IDynamicOnboardingStateManager _dynamicOnboardingStateManager;

    public DynamicOnboardingNotificationRule(IDynamicOnboardingStateManager dynamicOnboardingStateManager)
    {
        _dynamicOnboardingStateManager = dynamicOnboardingStateManager;
    }

    public Task<bool> ShouldShow(CustomNotificationViewModel notificationViewModel)
    {
        return Task.FromResult(!_dynamicOnboardingStateManager.IsOnboardingActive);
    }
}
