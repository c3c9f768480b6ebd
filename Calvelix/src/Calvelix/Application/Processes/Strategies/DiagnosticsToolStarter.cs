/*
 * Opens the external diagnostics tool on request, or brings it forward if a process with the
 * configured tool name is already running. The signed-in user's email and id come from the
 * UserLoggedIn event. They are later passed as command-line arguments, along with the current
 * culture, the encrypted bypasser data and the user's domain. The tool is started elevated through
 * the shell, and a declined elevation prompt is logged as a warning rather than raised.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Infrastructure.Features.Bypasser;
using Calvelix.Utilities.SystemProcesses;
using Caliburn.Micro;

namespace Calvelix.Application.Processes.Strategies;

public class DiagnosticsToolStarter : IProcessStrategy, IHandle<UserLoggedIn>
{
    /// <summary>
    /// ShowWindow command that restores a minimized window to its earlier size and position.
    /// </summary>
    private const int RestoreWindowParameter = 9;
    /// <summary>
    /// Win32 error code for an operation the user cancelled, raised here when the elevation prompt
    /// is declined.
    /// </summary>
    private const int OperationCancelledErrorCode = 1223;

    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly DiagnosticsOptions _diagnosticsOptions;
    private readonly ICultureController _cultureController;
    private readonly IProcessHelper _processHelper;
    private readonly IProcessStarter _processStarter;
    private readonly IBypasserDataService _bypasserDataService;
    private readonly IUserSettingsStorage _userSettingsStorage;
    
    /// <summary>
    /// These stay null until a UserLoggedIn message arrives, so a launch before that passes empty
    /// --email= and --userId= values.
    /// </summary>
    private string? _email;
    private string? _userId;

    public DiagnosticsToolStarter(
        ICultureController cultureController,
        IProcessHelper processHelper,
        IProcessStarter processStarter,
        DiagnosticsOptions diagnosticsOptions,
        IBypasserDataService bypasserDataService, 
        IUserSettingsStorage userSettingsStorage)
    {
        _cultureController = cultureController;
        _diagnosticsOptions = diagnosticsOptions;
        _bypasserDataService = bypasserDataService;
        _userSettingsStorage = userSettingsStorage;
        _processHelper = processHelper;
        _processStarter = processStarter;
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        _email = message.User.Email;
        _userId = message.User.Id;

        return Task.CompletedTask;
    }

    public Task Execute()
    {
        return OpenDiagnosticsApplication();
    }

    private async Task OpenDiagnosticsApplication()
    {
        try
        {
            // Only the first process matching the configured name is considered, and a running
            // instance means no second one is started.
            var brivaRiaProcess = _processHelper.GetProcessesByName(_diagnosticsOptions.ToolName)
                .FirstOrDefault();

            if (brivaRiaProcess is not null)
            {
                BringDiagnosticsToFront(brivaRiaProcess);
                return;
            }

            var processStartInfo = await CreateProcessStartInfo();

            _processStarter.Start(processStartInfo);
        }
        catch (System.ComponentModel.Win32Exception e) when (e.NativeErrorCode == OperationCancelledErrorCode)
        {
            // A declined elevation prompt ends here without an exception reaching the caller,
            // while every other error is logged and rethrown.
            _logger.Warn(e, "Diagnostics app start was cancelled");
        }
        catch (Exception e)
        {
            _logger.Error(e, "Error occured on diagnostics app start");
            throw;
        }
    }

    private static void BringDiagnosticsToFront(IProcess brivaRiaProcess)
    {
        if (brivaRiaProcess.MainWindowHandle != IntPtr.Zero)
        {
            ApplicationWindowNativeMethods.ShowWindowExt(brivaRiaProcess.MainWindowHandle, RestoreWindowParameter);
        }

        // This runs even when the handle is zero, because only the restore call above is guarded
        // by the handle check.
        ApplicationWindowNativeMethods.SetForegroundWindowExt(brivaRiaProcess.MainWindowHandle);
    }

    private async Task<System.Diagnostics.ProcessStartInfo> CreateProcessStartInfo()
    {
        var startParameters = new
        {
            email = _email,
            userId = _userId,
            language = await _cultureController.GetCurrentCulture()
        };

        var processStartInfo = new System.Diagnostics.ProcessStartInfo(_diagnosticsOptions.ToolPath,
            $"--email={startParameters.email} --userId={startParameters.userId} --language {startParameters.language}");

        var bypasserParameters = await _bypasserDataService.GetEncryptedBypasserData();

        if(!string.IsNullOrEmpty(bypasserParameters)){

            processStartInfo.Arguments += " --data=" + bypasserParameters;
        }
        
        var userSettings = await _userSettingsStorage.GetUserSettings();

        var domainName = userSettings.AvailableDomain?.Url;
        if (!string.IsNullOrEmpty(domainName))
        {
            processStartInfo.Arguments += " --domainName=" + domainName;
        }
        
        // Shell execution is needed for the runas verb to take effect, so the tool starts behind
        // an elevation prompt.
        processStartInfo.UseShellExecute = true;
        processStartInfo.CreateNoWindow = false;
        processStartInfo.Verb = "runas";

        return processStartInfo;
    }
}
