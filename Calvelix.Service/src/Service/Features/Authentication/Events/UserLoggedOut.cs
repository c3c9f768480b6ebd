/*
 * Event with no data, raised to signal that a user has logged out.
 */
namespace Calvelix.Service.Features.Authentication.Events;


public record UserLoggedOut : IEvent
{
}
