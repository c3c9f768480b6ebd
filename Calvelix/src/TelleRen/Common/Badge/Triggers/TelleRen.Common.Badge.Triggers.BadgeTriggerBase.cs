/*
 * Holds a trigger's active flag and raises StatusChanged only when UpdateStatusTo actually changes
 * it, so repeated identical updates stay silent.
 */
namespace TelleRen.Common.Badge.Triggers;

public abstract class BadgeTriggerBase : IBadgeTrigger
{
    public event System.Action StatusChanged;

    public bool IsActive { get; private set; }

    protected void UpdateStatusTo( bool isActive )
    {
        if ( IsActive == isActive )
            return;

        IsActive = isActive;
        RaiseStatusChanged();
    }

    private void RaiseStatusChanged()
    {
        StatusChanged?.Invoke();
    }
}
