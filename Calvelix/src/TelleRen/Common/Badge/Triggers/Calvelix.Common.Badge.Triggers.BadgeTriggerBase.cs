using System;
using System.Threading.Tasks;
using Calvelix.Common.Models;
using Calvelix.Persistence.Contracts.Application;

namespace Calvelix.Common.Badge.Triggers;

/// <summary>
/// Holds a trigger's active flag and raises StatusChanged only on real transitions. A trigger given
/// a badge trigger data repository can also be disabled for good: the repository keeps, under
/// TriggerId, whether the trigger is still enabled (a trigger with nothing stored is enabled).
/// </summary>
public abstract class BadgeTriggerBase : IBadgeTrigger
{
    private readonly IBadgeTriggerDataRepository _badgeTriggerDataRepository;

    protected BadgeTriggerBase()
    {
    }

    protected BadgeTriggerBase(IBadgeTriggerDataRepository badgeTriggerDataRepository)
    {
        _badgeTriggerDataRepository = badgeTriggerDataRepository;
    }

    public event Action StatusChanged;

    public bool IsActive { get; private set; }

    public abstract ProductType Product { get; }

    /// <summary>
    /// The key under which the repository keeps whether this trigger is enabled.
    /// </summary>
    public virtual Guid TriggerId => Guid.Empty;

    protected void UpdateStatusTo(bool isActive)
    {
        if (IsActive == isActive)
        {
            return;
        }

        IsActive = isActive;
        StatusChanged?.Invoke();
    }

    protected async Task<bool> IsBadgeTriggerEnabled()
    {
        return (await _badgeTriggerDataRepository.GetIsBadgeTriggerEnabled(TriggerId)) ?? true;
    }

    protected Task DisableBadgeTrigger()
    {
        return _badgeTriggerDataRepository.SetBadgeTriggerStatus(TriggerId, false);
    }
}
