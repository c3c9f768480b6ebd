/*
 * Chooses the rights for a named-pipe client by finding the process at the other end of the pipe,
 * resolving its executable path and checking that file's certificate. Any failure along the way,
 * whether no process id, no path, or a file that fails validation, yields the anonymous-only
 * authorization; only a validated file yields allow-all. The process id comes from the Windows
 * GetNamedPipeClientProcessId call, made on the raw pipe handle through UseHandle so the handle
 * stays referenced while in use.
 */
using System;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using NLog;
using Calvelix.Communication.Internal.Server.Authorization;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication
{
    public class ByCertificateNamedPipeAuthorizationProvider : INamedPipeAuthorizationProvider
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly ICertificateValidator _certificateValidator;
        private readonly IProcessPathProvider _processProvider;

        public ByCertificateNamedPipeAuthorizationProvider(
            ICertificateValidator certificateValidator, 
            IProcessPathProvider processPathProvider)
        {
            _certificateValidator = certificateValidator;
            _processProvider = processPathProvider;
        }
        
        public IAuthorization GetAuthorization(PipeStream pipeStream)
        {
            // Null here means either the native call reported failure or it threw; both lead to
            // the same anonymous-only result.
            var processId = GetProcessId(pipeStream);

            if (!processId.HasValue)
            {
                _logger.Warn("failed to get named pipes client name, allowing only non restricted calls");
                return AllowOnlyAnonymousAuthorization.Value;
            }
            
            var processPath = _processProvider.GetProcessPath(processId.Value);
              
            if (string.IsNullOrEmpty(processPath))
            {
                _logger.Warn("failed to get named pipes client path, allowing only non restricted calls");
                return AllowOnlyAnonymousAuthorization.Value;
            }
  
            _logger.Info($"providing authorization to caller from {processPath}");
            
            // The path is logged before validation, so the log also shows callers that are then
            // refused.
            var isTrusted = _certificateValidator.ValidateFile(processPath);
            if (!isTrusted)
            {
                return AllowOnlyAnonymousAuthorization.Value;
            }
            
            return AllowAllAuthorization.Value;
        }

        private static int? GetProcessId(PipeStream pipeStream)
        {
            try
            {
                return GetClientProcessId(pipeStream);
            }
            catch (Exception e)
            {
                // Where kernel32 is missing (any system but Windows) the call throws; that is a
                // failure too and leads to anonymous-only rights.
                _logger.Warn(e, "failed to get named pipes client process id");
                return null;
            }
        }

        private static int? GetClientProcessId(PipeStream pipeStream)
        {
            // The null passed as default is returned when no reference could be added to the
            // handle, so callers see the same result as a failed native call.
            return pipeStream.SafePipeHandle.UseHandle<int?>(x =>
            {
                if(!GetNamedPipeClientProcessId(x, out var clientProcessId))
                {
                    return null;
                }

                return (int?) clientProcessId;
            }, null);
        }

        /// <summary>
        /// SetLastError lets the Win32 error from a false return be read through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetNamedPipeClientProcessId(IntPtr pipe, out uint clientProcessId);
    }
}
