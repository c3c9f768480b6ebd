namespace Calvelix.Service.Features.Authentication.Events.Mappers;

/// <summary>
/// Maps the internal TokensChanged event to the SC AuthTokenChanged event, and only the auth token
/// is passed on.
/// </summary>
public class TokensChangedMapper : VpnEventMapper<TokensChanged, SC.Authentication.Events.AuthTokenChanged>
{
    protected override SC.Authentication.Events.AuthTokenChanged MapInternal(TokensChanged @event)
    {
        // RenewToken is not copied, so the SC event carries only Token.
        return new SC.Authentication.Events.AuthTokenChanged
        {
            Token = @event.AuthToken
        };
    }
}
