/*
 * Picks the API base address for clients: the test host when the injected ApiOptions has IsTestApi
 * set, otherwise the production host, checked again on every call.
 */
using Calvelix.API.Options;

namespace Calvelix.Service.Common.Api.Providers;

public class ApiUrlProvider : IApiUrlProvider
{
    private const string ApiBaseUrl = "https://api.vpn-vendor.example";
    private const string TestApiBaseUrl = "https://api.vpn-vendor-test.example";
    
    private readonly ApiOptions _apiOptions;

    public ApiUrlProvider(ApiOptions apiOptions)
    {
        _apiOptions = apiOptions;
    }

    public string GetApiBaseUrl()
    {
        return _apiOptions.IsTestApi ? TestApiBaseUrl : ApiBaseUrl;
    }
}
