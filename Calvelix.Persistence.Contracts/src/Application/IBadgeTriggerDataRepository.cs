/*
 * Declares async storage of an enabled flag per Guid trigger id; reads return a nullable bool.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Persistence.Contracts.Application
{
    public interface IBadgeTriggerDataRepository
    {
        Task<bool?> GetIsBadgeTriggerEnabled(Guid triggerId);
        Task SetBadgeTriggerStatus(Guid triggerId, bool isEnabled);
    }
}
