using Calvelix.API.Clients;
using Calvelix.Utilities.FileSystem;
using Calvelix.AntivirusService.Features.Setup.Options;
using NLog;
using Polly;

namespace Calvelix.AntivirusService.Features.Setup.Downloaders;

/// <summary>
/// Contract of EppInstallerDownloader, as its callers use it.
/// </summary>
public interface IAntivirusInstallerDownloader
{
    Task DownloadTo(string path);
}
