/*
 * Pairs a behavior type with its title, both required at initialization.
 */
namespace Calvelix.Common.Notifications.Testing.Models;

public class TestUserNotifierBehaviorModel
{
    public required string Title { get; init; }
    public required TestUserNotifierBehaviorType Type { get; init; }
}
