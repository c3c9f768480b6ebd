/*
 * A JSON body whose only field, state, is set to the Active device state by the public
 * constructor.
 */
using Newtonsoft.Json;

namespace Calvelix.API.Models.WebContentBlocker;

public record TwoFactorAuthenticationTriggerDto
{
    protected TwoFactorAuthenticationTriggerDto(TwoFactorAuthenticationTriggerDto original)
    {
        State = original.State;
    }
    public TwoFactorAuthenticationTriggerDto()
    {
        State = DeviceStates.Active;
    }
    [JsonProperty("state")]
    public string State { get; }
}
