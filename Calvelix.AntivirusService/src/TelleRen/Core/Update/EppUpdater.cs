/*
 * Starts endpoint-protection updates through the client and tracks each run as a job that callers
 * can hold and wait on. The notifier's finish callback completes the current job and raises
 * UpdateFinished with a mapped result. One AsyncLock covers both starting a run and handling its
 * finish, so lastUpdateJob is replaced and finished under the same lock. A start request made
 * while an update is running gets the existing job, and no second run is started.
 */
using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using TelleRen.Core.Contracts.Update;
using TelleRen.Core.Contracts.Update.Events;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.EndPointProtection.Notifiers;
using Calvelix.Utilities;
using Models = TelleRen.Core.Contracts.Update.Models;

namespace TelleRen.Core.Update
{
    public class EppUpdater : IUpdater
    {
        private readonly UpdaterOptions options;
        private readonly IUpdaterClient updaterClient;
        private EppUpdateJob lastUpdateJob;
        private readonly AsyncLock locker = new AsyncLock();

        public event EventHandler<UpdateFinished> UpdateFinished;

        public EppUpdater(UpdaterOptions options, IUpdaterClient updaterClient, IUpdaterNotifier updaterNotifier)
        {
            this.options = options;
            this.updaterClient = updaterClient;
            // Begins with a job from GetFinishedJob, so a finish callback or the first start has a
            // job to finish.
            this.lastUpdateJob = EppUpdateJob.GetFinishedJob();
            updaterNotifier.UpdateFinished += (_, result) =>
            {
                using (locker.Lock())
                {
                    var currentJob = lastUpdateJob;

                    // A canceled run raises no event but still finishes the current job, so its
                    // waiters are released.
                    if (result == UpdateResult.Canceled)
                    {
                        currentJob.Finish();
                        return;
                    }

                    // IsUpdateBySystem is read before Finish, and the event fires while the lock
                    // is still held.
                    var args = new UpdateFinished(ToResult(result), currentJob.IsUpdateBySystem);
                    currentJob.Finish();
                    UpdateFinished?.Invoke(this, args);
                }
            };
        }        

        /// <summary>
        /// HtmlBlockSkip counts as Success; every other value maps to Error, and Canceled never
        /// arrives here from the handler.
        /// </summary>
        private static Models.UpdateResult ToResult(Dalrotia.EndpointProtection.UpdateResult result)
        {
            switch (result)
            {
                case Dalrotia.EndpointProtection.UpdateResult.Success:
                case Dalrotia.EndpointProtection.UpdateResult.HtmlBlockSkip:
                    return Models.UpdateResult.Success;
                case Dalrotia.EndpointProtection.UpdateResult.Failed:
                case Dalrotia.EndpointProtection.UpdateResult.ScanEngineUpdateFailed:
                case Dalrotia.EndpointProtection.UpdateResult.Canceled:
                default:
                    return Models.UpdateResult.Error;
            }
        }

        public Task<bool> IsUpdating()
        {
            return updaterClient.IsUpdating();
        }

        public async Task<IUpdateJob> StartOrGetCurrentUpdate(bool isUpdateBySystem)
        {
            using (await locker.LockAsync())
            {
                try
                {
                    // While the client reports a running update, every caller shares the job that
                    // is already in progress.
                    if (await IsUpdating())
                    {
                        return lastUpdateJob;
                    }

                    // The previous job is finished before it is replaced, so anyone awaiting it is
                    // released.
                    lastUpdateJob.Finish();
                    lastUpdateJob = new EppUpdateJob(isUpdateBySystem);
                    await updaterClient.Update(options.UpdateUrl);
                }
                catch
                {
                    // An exception from IsUpdating or Update is swallowed and finishes the job, so
                    // the returned job does not wait forever.
                    lastUpdateJob.Finish();
                }
                return lastUpdateJob;
            }
        }
    }
}
