namespace Calvelix.API.Clients;

public interface IAntivirusLicenseClient
{
    /// <summary>
    /// Downloads the license file and saves it at licensePath.
    /// </summary>
    Task GetEppFeatureFullLicense(string licensePath, CancellationToken cancellationToken);

    Task GetEppFeatureLimitedLicense(string licensePath, CancellationToken cancellationToken);
}
