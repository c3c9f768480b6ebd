/*
 * Immutable message saying whether the kill switch option is now strict.
 */
namespace Calvelix.Domain.Settings.InternetKill.Events;

public class KillSwitchOptionChanged
{
    public KillSwitchOptionChanged(bool isStrict)
    {
        IsStrict = isStrict;
    }

    public bool IsStrict { get; }
}
