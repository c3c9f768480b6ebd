/*
 * Carries the kill switch state, set through the constructor or an object initializer.
 */
namespace Calvelix.Domain.Features.KillSwitch.Events;

public class KillSwitchToggled
{
    public KillSwitchToggled()
    {
    }

    public KillSwitchToggled(bool isOn)
    {
        IsOn = isOn;
    }

    public bool IsOn { get; init; }
}
