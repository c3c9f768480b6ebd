/*
 * Registers the bypass driver file as a demand-start kernel service by running sc create through
 * cmd.exe, and gathers both output streams into one string for the logs.
 * GetCalvelixBypasserSysPath picks the driver path from the build mode and the OS-specific
 * resource folder. Handle treats exit codes 0 and 1073 as success and throws otherwise.
 */
using MediatR;
using NLog;
using Calvelix.Utilities;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Vpn.Setup.Commands.Handlers;

/// <summary>
/// Registers the bypass driver as a kernel service that starts on demand, so --start-bypasser can
/// start it straight after.
/// </summary>
public class InstallCalvelixBypasserCommandHandler : IRequestHandler<InstallCalvelixBypasserCommand>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IProcessHelper         _processHelper;
    private readonly IEnvironmentNameProvider _environment;

    public InstallCalvelixBypasserCommandHandler(IProcessHelper processHelper, IEnvironmentNameProvider environment)
    {
        _processHelper = processHelper;
        _environment   = environment;
    }
    public async Task Handle(InstallCalvelixBypasserCommand request, CancellationToken cancellationToken)
    {
        var executablePath = GetCalvelixBypasserSysPath();
        // sc needs a space after each "key=", as in "start= demand"; without it sc rejects the
        // argument.
        var argumentsToInstall = $"sc create {CalvelixServicesConstants.CalvelixBypasserRegistryKey} start= demand type= kernel binpath= \"{executablePath}\" DisplayName= {CalvelixServicesConstants.CalvelixBypasserRegistryKey}";
        
        string output = string.Empty;
        // Appends each stdout line to one buffer, and through the lambda each stderr line too, so
        // the log shows both streams in the order they arrived.
        void AdditionalOutput(string o)
        {
            output += o + Environment.NewLine;
        }
        var result = await _processHelper.RunProcess("cmd.exe", $"/c {argumentsToInstall}", AdditionalOutput, (_, error) => AdditionalOutput(error));

        _logger.Debug($"Install sys result - {output}");

        // Only 0 and 1073 count as success; any other code is logged with the collected output and
        // becomes an exception for the caller.
        if (result is 0 or 1073)
        {
            return;
        }

        _logger.Error($"Installation of {CalvelixServicesConstants.CalvelixBypasserRegistryKey} failed. Sc create returned {result}. Error stream - {output}.");
        throw new InvalidOperationException($"Installation of {CalvelixServicesConstants.CalvelixBypasserRegistryKey} failed");
    }

    private string GetCalvelixBypasserSysPath() {
        string resourceFolderName = EnvironmentWrapper.GetResourceFolderNameBasedOnOperationSystem();

        if (_environment.IsDebug)
        {
            // In debug the setup runs from its own build folder, so the path is rebuilt inside the
            // service project's output. For example, a base directory ending in
            // Calvelix.Vpn.Setup\bin\Debug\ becomes Calvelix.Service\bin\Debug\. Replace changes
            // every occurrence of the text.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory.Replace(".Vpn.Setup", ".Service"), "Resources", resourceFolderName, "sharkdivert.sys");
        }
        else
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", resourceFolderName, "sharkdivert.sys");
        }
    }
}
