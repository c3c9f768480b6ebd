using System.Diagnostics;
using System.Threading.Tasks;

namespace Calvelix.Utilities.SystemProcesses;

public interface IProcessStarter
{
    /// <summary>
    /// Start the process and check whether the process started without errors.
    /// </summary>
    /// <remarks>
    /// Logs the status of the process to the logging service.
    /// </remarks>
    /// <param name="fileName">Path to the executable file.</param>
    /// <returns><see langword="true"/> if the process successfully started, <see langword="false"/> otherwise.</returns>
    bool TryStart(string fileName);

    /// <summary>
    /// Start the process represented by <see cref="ProcessStartInfo"/> and check whether the process started without errors.
    /// </summary>
    /// <remarks>
    /// Logs the status of the process to the logger.
    /// </remarks>
    /// <param name="processStartInfo">Options to start the process.</param>
    /// <returns><see langword="true"/> if the process successfully started, <see langword="false"/> otherwise.</returns>
    bool TryStart(ProcessStartInfo processStartInfo);

    /// <summary>
    /// Async form of TryStart(ProcessStartInfo); the bool tells whether the process started without
    /// errors.
    /// </summary>
    Task<bool> TryStartAsync(ProcessStartInfo processStartInfo);

    /// <summary>
    /// exitCode is filled in, so this form presumably waits for the process to exit before
    /// returning.
    /// </summary>
    bool TryStart(string fileName, out int exitCode);

    bool TryStart(ProcessStartInfo processStartInfo, out int exitCode);

    /// <summary>
    /// Unlike TryStart, returns no success flag.
    /// </summary>
    void Start(string fileName);

    /// <summary>
    /// Returns the started process wrapped as IProcess, so the caller keeps control of it.
    /// </summary>
    IProcess Start(ProcessStartInfo processStartInfo);

    /// <summary>
    /// Returns the process output as a string; the caller supplies the start options.
    /// </summary>
    string StartAndGetOutput(ProcessStartInfo processStartInfo);

    Task<string> StartAndGetOutputAsync(ProcessStartInfo processStartInfo);
}
