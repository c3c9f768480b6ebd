/*
 * Screens that put a confirmation step around routing, receiving the routing action as a delegate.
 */
namespace Calvelix.Common.NavigationScreens.ViewModels;

public interface IWithConfirmation
{
    public Task RoutingConfirmationAction(Func<Task> routingAction);
}
