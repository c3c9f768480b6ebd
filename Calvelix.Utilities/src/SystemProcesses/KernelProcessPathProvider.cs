/*
 * Finds the executable path of a running process by id through the Win32 QueryFullProcessImageName
 * call, and returns null instead of throwing. The public method resolves the id to a Process and
 * hands it to the private overload. Any failure there ends up in the public method's catch and is
 * logged, including a process that has exited or whose handle cannot be opened.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using NLog;

namespace Calvelix.Utilities.SystemProcesses
{
    public class KernelProcessPathProvider : IProcessPathProvider
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        [DllImport("kernel32.dll", EntryPoint = "QueryFullProcessImageName", SetLastError = true)]
        private static extern bool QueryFullProcessImageName([In] IntPtr hprocess, [In] uint dwFlags, [Out] StringBuilder lpExeName, [In, Out] ref uint lpdwSize);

        public string GetProcessPath(int processId)
        {
            try
            {
                Process process = Process.GetProcessById(processId);
                return GetProcessPath(process);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"While getting the running process path for Id: {processId}");
                return null;
            }
        }

        private static string GetProcessPath(Process process)
        {
            StringBuilder builder = new StringBuilder(1024);

            // The loop body returns on the first failure, so the query runs at most once; flag 0
            // asks for the Win32 path form, and on failure the last Win32 error is logged and null
            // returned.
            for (uint size = (uint)builder.Capacity + 1; !QueryFullProcessImageName(process.Handle, 0, builder, ref size); ) {
                Win32Exception ex = new Win32Exception(Marshal.GetLastWin32Error());
                Logger.Error(ex, $"Error occured while getting the running process path for pid: {process.Id}");
                return null;
            }

            return builder.ToString();
        }
    }
}
