/*
 * Event that carries whether the kill switch option is now strict.
 */
namespace Calvelix.Domain.Features.KillSwitch.Events;

public class KillSwitchOptionChanged
{
    public KillSwitchOptionChanged(bool isStrict)
    {
        IsStrict = isStrict;
    }

    public bool IsStrict { get; }
}
