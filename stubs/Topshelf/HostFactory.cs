// Stand-in for the Topshelf package (HostFactory.Run), which NuGet does not serve here.
// There is no service manager on this machine: the service runs in the console. Run calls the
// start callback, waits for Ctrl+C (SIGINT) or SIGTERM, calls the stop callback and returns the
// exit code. Names, start mode, timeouts and recovery actions are only recorded and logged.
using System.Runtime.InteropServices;
using NLog;
using Topshelf.HostConfigurators;

namespace Topshelf
{
    public static class HostFactory
    {
        private static readonly Logger _logger = LogManager.GetLogger("Topshelf");

        public static TopshelfExitCode Run(Action<HostConfigurator> configure)
        {
            var host = new HostConfigurator();
            configure(host);

            host.LogSettings(_logger);

            if (host.ServiceRunner == null)
            {
                _logger.Error("No service was configured");
                return TopshelfExitCode.AbnormalExit;
            }

            using var stopRequested = new ManualResetEventSlim();
            Action<PosixSignalContext> onSignal = context =>
            {
                // The process is kept alive so that the stop callback runs before it exits.
                context.Cancel = true;
                _logger.Info($"{context.Signal} received, stopping {host.ServiceName}");
                stopRequested.Set();
            };

            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal);
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal);

            try
            {
                host.ServiceRunner.Start(host);
                _logger.Info($"{host.ServiceName} started; press Ctrl+C to stop");

                stopRequested.Wait();

                host.ServiceRunner.Stop();
                _logger.Info($"{host.ServiceName} stopped");
                return TopshelfExitCode.Ok;
            }
            catch (Exception exception)
            {
                _logger.Error(exception, $"{host.ServiceName} failed");
                host.ExceptionCallback?.Invoke(exception);
                return TopshelfExitCode.AbnormalExit;
            }
        }
    }

    /// <summary>
    /// Exit code of <see cref="HostFactory.Run"/>.
    /// </summary>
    public enum TopshelfExitCode
    {
        Ok = 0,
        AbnormalExit = 1
    }
}
