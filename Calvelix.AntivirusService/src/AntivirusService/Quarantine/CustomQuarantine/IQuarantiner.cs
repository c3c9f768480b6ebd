/*
 * Quarantines the file at a path and returns a string result asynchronously.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Quarantine.CustomQuarantine
{
    public interface IQuarantiner
    {
        Task<string> Quarantine(string filePath);
    }
}
