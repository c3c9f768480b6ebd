/*
 * Declares the diagnostics operations: restoring original settings for the given app, service and
 * VPN service names, resetting the network, sending collected diagnostics with a string result,
 * and saving them under a local path.
 */
using BrivaRia.Models;

namespace BrivaRia;

public interface IDiagnosticsManager
{
    void ResetToOriginalSettings(string appExePath, List<string> serviceExeNames, List<string> vpnServiceNames);

    void ResetNetwork();

    Task<string> SendDiagnostics(
        string email,
        string tag,
        List<FileSearchInfo> fileSearchInfos,
        List<FileData> customFiles,
        string domainName,
        string userId = "",
        string description = "",
        string userAgent = "CalvelixWindows/0.0.1"
    );

    Task CollectDiagnosticsAndSaveLocally(
        string pathToSave,
        List<FileSearchInfo> fileSearchInfos,
        string userId = ""
    );
}
