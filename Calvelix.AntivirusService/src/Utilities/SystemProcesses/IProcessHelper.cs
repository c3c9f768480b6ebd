/*
 * Runs an external command and yields an int through a task. Output text and errors go to the
 * given callbacks, and the window style defaults to Normal.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Calvelix.Utilities.SystemProcesses
{
    public interface IProcessHelper
    {
        Task<int> RunProcess(string command, string arguments, Action<string> outputLogger, Action<Exception, string> errorLogger, ProcessWindowStyle processWindowStyle = ProcessWindowStyle.Normal);
    }
}
