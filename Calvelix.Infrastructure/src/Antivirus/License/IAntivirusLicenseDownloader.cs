/*
 * Contract for downloading a license of a given type into the file at the given path.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.License.Models;

namespace Calvelix.Infrastructure.Antivirus.License;

public interface IAntivirusLicenseDownloader
{
    Task DownloadEppLicense(string licensePath, LicenseType licenseType);
}
