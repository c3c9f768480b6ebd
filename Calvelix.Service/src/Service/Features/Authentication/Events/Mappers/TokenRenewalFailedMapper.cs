/*
 * Maps the internal AuthTokenRenewalFailed event to the SC contract event of the same name.
 */
namespace Calvelix.Service.Features.Authentication.Events.Mappers;

public class TokenRenewalFailedMapper : VpnEventMapper<AuthTokenRenewalFailed, SC.Authentication.Events.AuthTokenRenewalFailed>
{
    protected override SC.Authentication.Events.AuthTokenRenewalFailed MapInternal(AuthTokenRenewalFailed @event)
    {
        // No data passes across, because both the source and target events are built here with no
        // fields set.
        return new SC.Authentication.Events.AuthTokenRenewalFailed();
    }
}
