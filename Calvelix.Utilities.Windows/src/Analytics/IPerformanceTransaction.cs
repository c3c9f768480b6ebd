/*
 * Handle for a timed operation that can start child operations and carry tags. It ends through
 * Finish, Cancel or Dispose, and IsFinished reports whether it has ended.
 */
using System;

namespace Calvelix.Utilities.Windows.Analytics
{
    public interface IPerformanceTransaction : IDisposable
    {
        bool IsFinished { get; }

        public IPerformanceTransaction StartChild(string operation);

        public void SetTag(string key, string value);

        public void Finish();

        public void Cancel();
    }
}
