using System;
using System.Threading.Tasks;

namespace Calvelix.Update.Internals
{
    internal interface ISetupLauncher
    {
        /// <summary>
        /// Returns whether the setup started, and shutdownCallback may be null.
        /// </summary>
        Task<bool> Start(string setupFile, string arguments, Func<Task> shutdownCallback = null);
    }
}
