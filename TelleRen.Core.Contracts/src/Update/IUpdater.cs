/*
 * Coordinates updates. One call starts an update or returns the current job, with a flag saying
 * whether the system started it. Callers can check whether an update is running, read the current
 * job and synchronize the last update. Events mark the start and the finish.
 */
using TelleRen.Core.Contracts.Update.Events;
using System;
using System.Threading.Tasks;

namespace TelleRen.Core.Contracts.Update
{
    public interface IUpdater
    {
        event EventHandler<UpdateFinished> UpdateFinished;
        event EventHandler UpdateStarting;

        IUpdateJob CurrentUpdateJob { get; }

        Task<bool> IsUpdating();
        Task<IUpdateJob> StartOrGetCurrentUpdate(bool isUpdateBySystem);
        Task SynchronizeLastUpdate();
    }
}
