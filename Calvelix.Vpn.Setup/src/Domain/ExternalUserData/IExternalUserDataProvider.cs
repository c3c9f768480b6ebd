/*
 * Declares one async fetch that wraps ExternalUserDataInfo in a Result.
 */
using Calvelix.Domain.Functional;
using System.Threading.Tasks;

namespace Calvelix.Domain.ExternalUserData
{
    public interface IExternalUserDataProvider
    {
        Task<Result<ExternalUserDataInfo>> GetExternalUserData();
    }
}
