/*
 * Counts outstanding tasks under a lock so that threads can wait in Join until every added task
 * has been marked done.
 */
namespace Dalrotia.SavapiNET
{
    public class TaskDoneMonitor
    {
        public void AddTask()
        {
            lock (_mutex)
            {
                _tasks++;
            }
        }

        public void TaskDone()
        {
            lock (_mutex)
            {
                // Going below zero throws and leaves the count unchanged.
                int tasks = _tasks - 1;
                if (tasks < 0)
                {
                    throw new System.Exception("TaskDone: Overreleased.");
                }
                else if (tasks == 0)
                {
                    // Wakes every thread waiting in Join when the last task finishes.
                    System.Threading.Monitor.PulseAll(_mutex);
                }
                _tasks = tasks;
            }
        }

        public void Join()
        {
            lock (_mutex)
            {
                // Waiters check the count again after waking, because more tasks may have been
                // added in the meantime.
                while (_tasks > 0)
                {
                    System.Threading.Monitor.Wait(_mutex);
                }
            }

            // All threads may go now
        }

        private int _tasks = 0;
        private object _mutex = new object();
    }
}
