namespace Calvelix.Service.Common.Api.Providers;

/// <summary>
/// The base address that the API HttpClients are built with.
/// </summary>
public interface IApiUrlProvider
{
    string GetApiBaseUrl();
}
