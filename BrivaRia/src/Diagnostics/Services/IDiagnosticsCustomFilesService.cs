/*
 * Contract for getting optional extra diagnostics files, where null means none.
 */
using BrivaRia.Models;

namespace BrivaRia.Diagnostics.Services;

public interface IDiagnosticsCustomFilesService
{
    List<FileData>? GetCustomFilesFromCommandLineArgs();
}
