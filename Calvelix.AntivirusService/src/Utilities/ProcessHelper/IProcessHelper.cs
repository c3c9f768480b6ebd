/*
 * Runs an external command asynchronously, returns its exit code, and reports output and errors
 * through callbacks.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.ProcessHelper
{
    public interface IProcessHelper
    {
        Task<int> RunProcess(string command, string arguments, Action<string> outputLogger,
                             Action<Exception, string> errorLogger);
    }
}
