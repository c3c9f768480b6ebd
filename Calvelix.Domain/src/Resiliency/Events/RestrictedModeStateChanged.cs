/*
 * Wraps an IRestrictedModeState reference so that receivers can read its current flags.
 */
namespace Calvelix.Domain.Resiliency.Events;

public class RestrictedModeStateChanged
{
    public RestrictedModeStateChanged(IRestrictedModeState state)
    {
        State = state;
    }

    public IRestrictedModeState State { get; }
}
