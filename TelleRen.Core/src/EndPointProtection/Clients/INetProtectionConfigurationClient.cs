using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface INetProtectionConfigurationClient
{
    Task ConfigureUrlCloudScanning(bool isEnabled);
    Task ConfigureLocalNetworkScanning(bool isEnabled);
    /// <summary>
    /// Each blocking page setter takes a path produced by the blocking pages generator.
    /// </summary>
    Task SetOnAucCategoryDetectionBlockingPage(string path);
    Task SetOnBlacklistedBlockingPage(string path);
    Task SetOnFileDetectionBlockingPage(string path);
    Task AddDeniedAddress(string domain);
    Task AddAllowedAddress(string address);
    Task AddAllowedUrl(string url);
    Task RemoveAllowedAddress(string address);
    Task RemoveAllowedUrl(string url);
    Task<List<string>> GetAllowedAddresses();
    Task<List<string>> GetAllowedUrls();
    Task RemoveDeniedAddress(string domain);
    /// <summary>
    /// Despite the singular name, this returns the whole denied list.
    /// </summary>
    Task<List<string>> GetDeniedAddress();
}
