/*
 * Turns the additional data from the command line into an optional list holding a single
 * diagnostics file. The data is decrypted with the Windows user encryptor. If the result has any
 * non-whitespace text, it is wrapped as one file under a fixed name. Missing data, blank text, or
 * any exception while reading or decrypting all give null, and exceptions are logged, not thrown.
 */
using NLog;
using BrivaRia.Models;
using Calvelix.Utilities.Windows.Security;
using BrivaRia.Providers;


namespace BrivaRia.Diagnostics.Services;

public class DiagnosticsCustomFilesService : IDiagnosticsCustomFilesService
{
    const string BypasserFileName = "bypasser.json";

    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly ICommandLineArgProvider _commandLineArgProvider;

    public DiagnosticsCustomFilesService(ICommandLineArgProvider commandLineArgProvider) =>
        _commandLineArgProvider = commandLineArgProvider;

    /// <summary>
    /// Get additional custom files passed to app service
    /// </summary>
    /// <returns>List of files or null</returns>
    public List<FileData>? GetCustomFilesFromCommandLineArgs()
    {
        try
        {
            var fileContent = _commandLineArgProvider.GetAdditionalData();

            return fileContent switch
            {
                null => null,
                _ => PrepareCustomFiles(WindowsUserEncryptor.Decrypt(fileContent))
            };
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to get custom files.");
            return null;
        }
    }

    private static List<FileData>? PrepareCustomFiles(string fileContent)
    {
        if (string.IsNullOrWhiteSpace(fileContent))
        {
            return null;
        }

        // Capacity one matches the single entry, whose content is the decrypted text as is.
        return new List<FileData>(1)
        {
            new()
            {
                FileName = BypasserFileName,
                FileContent = fileContent
            }
        };
    }
}
