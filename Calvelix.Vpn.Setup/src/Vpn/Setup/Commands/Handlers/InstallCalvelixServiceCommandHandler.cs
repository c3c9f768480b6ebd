/*
 * Registers the service executable as an own-process, demand-start Windows service by running sc
 * create directly rather than through cmd.exe, and gathers both output streams for the logs. The
 * executable path depends on the build mode. Exit codes 0 and 1073 count as success; any other
 * code is logged and thrown as InvalidOperationException.
 */
using MediatR;
using NLog;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

public class InstallCalvelixServiceCommandHandler : IRequestHandler<InstallCalvelixServiceCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    private readonly IEnvironmentNameProvider _environment;
    private readonly IProcessHelper           _processHelper;

    public InstallCalvelixServiceCommandHandler(IEnvironmentNameProvider environment, IProcessHelper processHelper)
    {
        _environment = environment;
        _processHelper = processHelper;
    }
    
    public async Task Handle(InstallCalvelixServiceCommand request, CancellationToken cancellationToken)
    {
        var executablePath = GetCalvelixServiceExePath();
        // The service name and binpath are quoted so that a space in either stays part of a single
        // sc argument.
        var argumentsToInstall = $"create \"{CalvelixServicesConstants.PriveLioServiceName}\" type= own start= demand binpath= \"{executablePath}\"";
        
        string output = string.Empty;
        void AdditionalOutput(string o)
        {
            output += o + Environment.NewLine;
        }
        var result = await _processHelper.RunProcess("sc", argumentsToInstall, AdditionalOutput, (_, error) => AdditionalOutput(error));

        _logger.Debug($"Install exe result - {output}");

        if (result is 0 or 1073)
        {
            return;
        }
        
        _logger.Error($"{CalvelixServicesConstants.PriveLioServiceName} failed. Sc create returned {result}. Error stream - {output}");
        throw new InvalidOperationException($"Installation of {CalvelixServicesConstants.PriveLioServiceName} failed");
    }

    private string GetCalvelixServiceExePath()
    {
        if (_environment.IsDebug)
        {
            // In debug the executable is taken from the service project's build output beside the
            // setup's, found by swapping the project name in the base directory path.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(".Vpn.Setup", ".Service"), "Calvelix.Service.exe");
        }
        else
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calvelix.Service.exe");
        }
    }
}
