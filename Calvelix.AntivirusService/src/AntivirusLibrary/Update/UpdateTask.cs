/*
 * Wraps one engine update run on a task that starts only when Start is called. Completion is
 * reported by UpdaterOnUpdateFinished or, if UpdateEngine throws, by the catch path with
 * Undefined. Either way Finished is set, the completion event is released and UpdateCompleted is
 * raised. Completed supplies an instance that is already finished and never raises the event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dalrotia.SavapiNET;
using Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.Utilities;
using UpdateResult = Dalrotia.SavapiNET.UpdateResult;

namespace Calvelix.AntivirusLibrary.Update
{
    public class UpdateTask
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        private static readonly UpdateTask CompletedUpdateInstance = new UpdateTask();

        private readonly bool _updatedBySystem;
        private readonly Updater _updater;
        private readonly Task _task;
        private bool _finished;

        private readonly ManualResetEventSlim _taskCompletedEvent = new ManualResetEventSlim();

        public event EventHandler<UpdateCompletedArgs> UpdateCompleted;

        /// <summary>
        /// Used only for the Completed instance: it has no updater, an already completed task and a
        /// set event, so WaitUntilFinished returns at once.
        /// </summary>
        private UpdateTask()
        {
            _task = Task.CompletedTask;
            _taskCompletedEvent.Set();
            Finished = true;
        }

        public UpdateTask(string updaterPath, string updateParameters, bool updateBySystem)
        {
            _taskCompletedEvent = new ManualResetEventSlim();
            _updatedBySystem = updateBySystem;
            _updater = new Updater();
            _updater.UpdateFinished += UpdaterOnUpdateFinished;
            // The task is created cold, and nothing runs until Start.
            _task = new Task(() => { Update(updaterPath, updateParameters); });
        }

        public bool Finished
        {
            get => _finished;
            private set => _finished = value;
        }

        public static UpdateTask Completed => CompletedUpdateInstance;

        public void Start()
        {
            _task.Start();
        }

        private void Update(string updaterPath, string updateParameters)
        {
            try
            {
                Logger.Info("Updating engine with parameters: " + updateParameters);
                _updater.UpdateEngine(updaterPath, updateParameters);
            }
            catch (Exception e)
            {
                UpdateCompletedWithFinish(UpdaterResult.Undefined);
                Logger.Error(e.Message, "Dalrotia update");
            }
        }

        private void UpdaterOnUpdateFinished(object sender, UpdateFinishedEventArgs e)
        {
            UpdateResult result = e.UpdateResult;
            // The cast maps by numeric value, so both enums need matching values.
            UpdateCompletedWithFinish((UpdaterResult)result);
            Logger.Info($"Dalrotia updating finished with result: {e.UpdateResult}");
        }

        private void UpdateCompletedWithFinish(UpdaterResult result)
        {
            // Finished and the event are set before handlers run, so a handler sees the task as
            // done.
            Finished = true;
            _taskCompletedEvent.Set();
            UpdateCompleted?.Invoke(this, new UpdateCompletedArgs(result, _updatedBySystem));
        }

        /// <summary>
        /// Waits on the event rather than on _task, because completion comes from the updater's
        /// event or the failure path. It passes -1 as the timeout.
        /// </summary>
        public Task WaitUntilFinished() => _taskCompletedEvent.WaitAsync(-1);
    }
}
