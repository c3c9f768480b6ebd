/*
 * Process actions the application can carry out: restart, shutdown, opening diagnostics and
 * restarting services.
 */
namespace Calvelix.Application.Processes;

public enum ProcessType
{
    ApplicationRestart,
    ApplicationShutdown,
    DiagnosticsOpen,
    ServicesRestart
}
