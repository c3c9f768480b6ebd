/*
 * Exposes a current IsActive state and a parameterless StatusChanged event for listeners.
 */
namespace TelleRen.Common.Badge.Triggers;

public interface IBadgeTrigger
{
    bool IsActive { get; }
    event Action StatusChanged;
}
