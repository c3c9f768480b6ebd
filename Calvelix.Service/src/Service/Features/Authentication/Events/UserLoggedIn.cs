/*
 * Event with no data, raised to signal that a user has logged in.
 */
namespace Calvelix.Service.Features.Authentication.Events;


public record UserLoggedIn : IEvent
{
}
