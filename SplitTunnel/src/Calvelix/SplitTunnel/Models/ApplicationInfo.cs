namespace Calvelix.SplitTunnel.Models;

/// <summary>
/// The object encapsulating information about the application
/// </summary>
public class ApplicationInfo
{
    /// <summary>
    /// Initializes <see cref="ApplicationInfo"/>
    /// </summary>
    /// <param name="path">The path of the executable</param>
    /// <param name="arguments">The arguments that the application was started with</param>
    public ApplicationInfo(string path, string arguments = "")
    {
        // Arguments defaults to an empty string, so command-line paths are sent without arguments.
        Path = path;
        Arguments = arguments;
    }

    /// <summary>
    /// A full path to the executable
    /// </summary>
    public string Path { get; }

    /// <summary>
    /// The arguments that the application was started with
    /// </summary>
    public string Arguments { get; }

    /// <summary>
    /// Copies the strings unchanged; marshalling turns them into wide-string pointers, and a null
    /// becomes a null pointer.
    /// </summary>
    internal NativeApplicationInfo ToNative()
    {
        return new NativeApplicationInfo(Path, Arguments);
    }
}
