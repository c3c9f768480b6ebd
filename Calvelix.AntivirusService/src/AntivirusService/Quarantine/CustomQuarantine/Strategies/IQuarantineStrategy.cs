/*
 * One way to quarantine a threat path; like IQuarantiner, it returns a string.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Quarantine.CustomQuarantine.Strategies
{
    public interface IQuarantineStrategy
    {
        Task<string> Quarantine(string threatPath);
    }
}
