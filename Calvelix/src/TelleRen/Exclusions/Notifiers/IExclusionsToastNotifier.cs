/*
 * Contract for toasts after an exclusion is added or removed.
 */
using System.Threading.Tasks;

namespace TelleRen.Exclusions.Notifiers
{
    public interface IExclusionsToastNotifier
    {
        Task ShowExclusionAdded();

        Task ShowExclusionRemoved();
    }
}
