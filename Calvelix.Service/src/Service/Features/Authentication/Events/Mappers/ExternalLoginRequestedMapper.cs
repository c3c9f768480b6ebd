/*
 * Turns the internal ExternalLoginRequested event into the SC contract event of the same name,
 * copying only its RequestUri.
 */
namespace Calvelix.Service.Features.Authentication.Events.Mappers;

public class ExternalLoginRequestedMapper : VpnEventMapper<ExternalLoginRequested, SC.Authentication.Events.ExternalLoginRequested>
{
    /// <summary>
    /// The base VpnEventMapper calls this override to turn each internal event into its SC form.
    /// </summary>
    protected override SC.Authentication.Events.ExternalLoginRequested MapInternal(ExternalLoginRequested @event)
    {
        return new SC.Authentication.Events.ExternalLoginRequested
        {
            RequestUri = @event.RequestUri
        };
    }
}
