/*
 * Declares turning restriction mode on or off and checking it, with a separate variant for app
 * start.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public interface IRestrictionModeManager
    {
        Task ToggleRestrictionMode(bool isEnabled);

        Task CheckRestrictionMode();

        Task CheckRestrictionModeOnAppStart(bool isNetworkAvailable);
    }
}
