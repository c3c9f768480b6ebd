/*
 * Declares two async getters returning ExternalUserDataInfo and a change event carrying the same
 * type.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.ExternalUserData
{
    public interface IExternalUserData
    {
        event EventHandler<ExternalUserDataInfo> ExternalUserDataChanged;

        Task<ExternalUserDataInfo> GetLatestExternalUserData();

        Task<ExternalUserDataInfo> GetExternalUserData();
    }
}
