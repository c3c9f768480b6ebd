/*
 * Runs a fixed list of StartStep objects one after another, awaiting each in order. Cancel stops
 * the loop before the next step and cancels every step, including one that is still running. Each
 * step is timed and logged. An error is logged and rethrown, which ends the run, and Finished
 * still becomes true.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using NLog;


namespace Calvelix.AntivirusService.Scanning
{
    public class StepsExecutor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IReadOnlyList<StartStep> _steps;
        private bool _cancelled;
        private bool _isFinished;
        private readonly Stopwatch _watch;

        public StepsExecutor(IEnumerable<StartStep> steps)
        {
            // Copies the sequence once, so Cancel and the loop iterate the same steps.
            _steps = steps.ToArray();
            _watch = new Stopwatch();
        }

        /// <summary>
        /// Becomes true right after Cancel, even while a step's action is still running.
        /// </summary>
        public bool Finished => _cancelled || _isFinished;

        public void Cancel()
        {
            _cancelled = true;
            foreach (var step in _steps)
            {
                step.Cancel();
            }
        }

        public async Task ExecuteAllSteps()
        {
            try
            {
                foreach (var step in _steps)
                {
                    if (_cancelled)
                    {
                        return;
                    }

                    await RunStep(step);
                }
            }
            finally
            {
                // In a finally block, so a step that throws still marks the executor as finished.
                _isFinished = true;
            }

            _watch.Stop();
        }

        private async Task RunStep(StartStep step)
        {
            try
            {
                // Restarted for each step, so Elapsed covers only this step, including its minimum
                // delay.
                _watch.Restart();

                await step.Execute();

                Logger.Trace($"Step {step.Step} finished in {_watch.Elapsed.TotalSeconds}");
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, $"Step {step.Step} finished with error {ex.Message}");
                // Rethrowing skips all remaining steps.
                throw;
            }
        }
    }
}
