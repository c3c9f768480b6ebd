/*
 * Represents an update run whose completion is signaled once through a manual-reset event: Finish
 * sets it, IsFinished reads it, and WaitUntilFinished waits with no timeout. GetFinishedJob
 * returns a system-initiated job that is already finished.
 */
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Update;
using Calvelix.Utilities;

namespace TelleRen.Core.Update
{
    public class EppUpdateJob : IUpdateJob
    {
        private readonly bool _isUpdateBySystem;
        private readonly ManualResetEventSlim _finished = new ManualResetEventSlim(initialState: false);

        public EppUpdateJob(bool isUpdateBySystem)
        {
            _isUpdateBySystem = isUpdateBySystem;
        }

        public bool IsUpdateBySystem => _isUpdateBySystem;

        public bool IsFinished => _finished.IsSet;

        public Task WaitUntilFinished() => _finished.WaitAsync(Timeout.Infinite);

        public void Finish() => _finished.Set();
        
        public static EppUpdateJob GetFinishedJob()
        {
            var result = new EppUpdateJob(true);
            result.Finish();
            return result;
        }
    }
}
