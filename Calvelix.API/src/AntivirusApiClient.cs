/*
 * Downloads antivirus license files from the server and writes them to disk, and reports detected
 * malware to the server. The two license methods differ only in the endpoint they pass to
 * ProcessLicenseRequest. That method downloads the raw body and hands the bytes to the file system
 * service. Malware reports go through the base class POST helper with the platform fixed to
 * "windows".
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.Clients;
using Calvelix.API.Http;
using Calvelix.API.Models;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.API;

public class AntivirusApiClient : ApiClientBase, IMalwareDetailsClient, IAntivirusLicenseClient
{
    private const string EppFeatureFullLicenseUri = "/v1/server/antivirus-key/windows-epp";
    private const string EppFeatureLimitedLicenseUri = "/v1/server/antivirus-key/windows-epp-featurelimited";
    private readonly IFileSystemService _fileSystemService;

    public AntivirusApiClient(HttpClient httpClient, IFileSystemService fileSystemService) : base(httpClient)
    {
        _fileSystemService = fileSystemService;
    }

    public async Task GetEppFeatureFullLicense(string licensePath, CancellationToken cancellationToken)
    {
        await ProcessLicenseRequest(EppFeatureFullLicenseUri, licensePath, cancellationToken);
    }

    public async Task GetEppFeatureLimitedLicense(string licensePath, CancellationToken cancellationToken)
    {
        await ProcessLicenseRequest(EppFeatureLimitedLicenseUri, licensePath, cancellationToken);
    }

    public async Task SendMalwareDetails(string country, MalwareDetails[] malwareDetails)
    {
        var request = new MalwareDetailsRequest
        {
            Country = country,
            Malware = malwareDetails,
            Platform = "windows"
        };

        await PostAndEnsureSuccess("v1/server/antivirus/malware", request);
    }

    /// <summary>
    /// A non-success status throws HttpRequestException before Save is called, so a failed request
    /// writes nothing to licensePath.
    /// </summary>
    private async Task ProcessLicenseRequest(string licenseRequestUri, string licensePath, CancellationToken cancellationToken)
    {
        using var response = await HttpClient.GetAsync(licenseRequestUri, cancellationToken);
        response.EnsureSuccessStatusCode();
        EnsureContentReturned(response);
        // The body is read with CancellationToken.None, so once the response has arrived the
        // caller's token no longer stops the download or the save.
        var bytes = await response.Content.ReadAsByteArrayAsync(CancellationToken.None);
        _fileSystemService.Save(licensePath, bytes);
    }
}
