/*
 * Removes threats that are either marked for removal or were found before a given time.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Quarantine.Resolvers
{
    public interface IThreatsRemover
    {
        Task ResolveMarkedThreats();

        Task ResolveThreatsFoundEarlierThan(DateTime timeRemoveFoundBefore);
    }
}
