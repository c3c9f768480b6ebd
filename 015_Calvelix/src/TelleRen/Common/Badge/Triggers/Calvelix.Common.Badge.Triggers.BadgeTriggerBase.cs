using System;
using System.Threading.Tasks;
using Calvelix.Common.Models;
using Calvelix.Domain;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Utilities;

namespace Calvelix.Common.Badge.Triggers;

/// <summary>
/// Holds a trigger's active flag and raises StatusChanged only on real transitions. A trigger given
/// a badge trigger data repository also stores its flag under TriggerId, and Initialize restores
/// the stored flag.
/// </summary>
public abstract class BadgeTriggerBase : IBadgeTrigger, IInitialization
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
    /// The key of the stored flag; only triggers with a repository need one.
    /// </summary>
    public virtual Guid TriggerId => Guid.Empty;

    public async Task Initialize()
    {
        if (_badgeTriggerDataRepository == null)
        {
            return;
        }

        var storedStatus = await _badgeTriggerDataRepository.GetIsBadgeTriggerEnabled(TriggerId);
        if (storedStatus.HasValue)
        {
            UpdateStatusTo(storedStatus.Value);
        }
    }

    protected void UpdateStatusTo(bool isActive)
    {
        if (IsActive == isActive)
        {
            return;
        }

        IsActive = isActive;
        _badgeTriggerDataRepository?.SetBadgeTriggerStatus(TriggerId, isActive).Forget();
        StatusChanged?.Invoke();
    }
}
