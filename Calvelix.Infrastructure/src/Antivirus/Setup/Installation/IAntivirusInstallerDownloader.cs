/*
 * Contract for an asynchronous download of the antivirus installer to a given file path.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Setup.Installation;

public interface IAntivirusInstallerDownloader
{
    Task DownloadTo(string path);
}
