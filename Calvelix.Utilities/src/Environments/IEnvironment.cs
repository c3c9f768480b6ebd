namespace Calvelix.Utilities.Environments;

public interface IEnvironment
{
    /// <summary>
    /// Gets a value indicating whether this operating system is a 64-bit operating system.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if this operating system is a 64-bit operating system; otherwise, <see langword="false"/>.
    /// </returns>
    bool Is64BitOperatingSystem();

    /// <summary>
    /// This is a separate check from the 64-bit one, so an Arm64 system can report true for both.
    /// </summary>
    bool IsArm64BitOperatingSystem();

    Version GetWindowsVersion();

    int GetProcessorCount();

    int GetCurrentProcessId();

    string GetUserName();

    string[] GetCommandLineArgs();

    /// <summary>
    /// Same as the command-line arguments but with the first element, the executable path, removed.
    /// </summary>
    string[] GetCommandLineArgsWithoutExecutable();
}
