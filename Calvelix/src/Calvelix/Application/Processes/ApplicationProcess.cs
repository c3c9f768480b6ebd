/*
 * Runs one of three application-level actions, chosen by a ProcessType value: restarting the app,
 * shutting it down, or opening the diagnostics tool. Each strategy instance is injected once and
 * reused for every call.
 */
using System.Threading.Tasks;
using Calvelix.Application.Processes.Strategies;

namespace Calvelix.Application.Processes;

public class ApplicationProcess : IApplicationProcess
{
    private readonly ApplicationRestart _applicationRestart;
    private readonly ApplicationShutdown _applicationShutdown;
    private readonly DiagnosticsToolStarter _diagnosticsToolStarter;

    public ApplicationProcess(ApplicationRestart applicationRestart, ApplicationShutdown applicationShutdown, DiagnosticsToolStarter diagnosticsToolStarter)
    {
        _applicationRestart = applicationRestart;
        _applicationShutdown = applicationShutdown;
        _diagnosticsToolStarter = diagnosticsToolStarter;
    }

    /// <summary>
    /// Awaits the matching strategy; a ProcessType value with no case here falls through and
    /// completes without doing anything.
    /// </summary>
    public async Task Execute(ProcessType type)
    {
        switch (type)
        {
            case ProcessType.ApplicationRestart:
                await _applicationRestart.Execute();
                break;
            case ProcessType.ApplicationShutdown:
                await _applicationShutdown.Execute();
                break;
            case ProcessType.DiagnosticsOpen:
                await _diagnosticsToolStarter.Execute();
                break;
        }
    }
}
