/*
 * Gives async read access to one CommonData bundle of feature flags and user experiments.
 */
using Calvelix.Domain.Settings.Models;
using System.Threading.Tasks;
namespace Calvelix.Domain.Settings.Interfaces
{
    public interface ICommonDataStorage
    {
        Task<CommonData> GetValues();
    }
}
