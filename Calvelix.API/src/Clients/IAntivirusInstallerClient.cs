namespace Calvelix.API.Clients;

/// <summary>
/// Fetches the antivirus installer into a file path and reports its size.
/// </summary>
public interface IAntivirusInstallerClient
{
    Task GetInstallerTo(string path);

    Task<long> GetInstallerSize();
}
