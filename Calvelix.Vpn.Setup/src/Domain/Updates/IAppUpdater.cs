/*
 * Asynchronous contract that returns a Result of UpdateInfo for an integer level, plus Update with
 * an optional shutdown Action.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Functional;

namespace Calvelix.Domain.Updates
{
    public interface IAppUpdater
    {
        Task<Result<UpdateInfo>> GetUpdate(int updateLevel);

        Task<bool> Update(Action shutdownAction = null);

        string UpdaterChannel { get; }
    }
}
