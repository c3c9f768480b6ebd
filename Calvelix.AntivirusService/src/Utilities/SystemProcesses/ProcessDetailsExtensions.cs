namespace Calvelix.Utilities.SystemProcesses;

/// <summary>
/// Recognises the Windows system processes that ask for the webcam on behalf of others. Its
/// namespace is 026's (Calvelix.Utilities.SystemProcesses); it stands here until 026 holds it.
/// </summary>
public static class ProcessDetailsExtensions
{
    public static bool IsSystemIdleProcess(this ProcessDetails process) => process.Id == 0;

    public static bool IsServiceHostProcess(this ProcessDetails process) =>
        string.Equals(System.IO.Path.GetFileName(process.Path), "svchost.exe", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The Windows Biometric Service runs in the service host group WbioSvcGroup.
    /// </summary>
    public static bool IsWindowsBiometricProcess(this ProcessDetails process) =>
        process.IsServiceHostProcess() && HasArgument(process, "WbioSvcGroup");

    /// <summary>
    /// The Windows Camera Frame Server runs in the service host group Camera.
    /// </summary>
    public static bool IsFrameServerProcess(this ProcessDetails process) =>
        process.IsServiceHostProcess() && HasArgument(process, "Camera");

    private static bool HasArgument(ProcessDetails process, string argument) =>
        (process.CommandLine ?? string.Empty)
            .Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Any(part => string.Equals(part, argument, StringComparison.OrdinalIgnoreCase));
}
