/*
 * Supplies OpenVPN service credentials. Regular credentials are read from the local repository;
 * when none are stored, they are fetched from the user API and saved before being returned. A
 * dedicated IP location with a non-blank user ID reads credentials from the dedicated IP sensitive
 * data instead, with no API fallback. TryRefreshServiceCredentials always fetches from the API and
 * writes only when the result differs from what is stored.
 */
using Calvelix.API.Clients;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Mappers;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Models;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;

public class ServiceCredentialsProvider : IServiceCredentialsProvider
{
    private readonly IUserClient _userClient;
    private readonly IServiceCredentialsRepository _serviceCredentialsRepository;
    private readonly IDedicatedIpSensitiveDataRepository _dedicatedIpSensitiveDataRepository;

    public ServiceCredentialsProvider(IUserClient userClient, IServiceCredentialsRepository serviceCredentialsRepository, IDedicatedIpSensitiveDataRepository dedicatedIpSensitiveDataRepository)
    {
        _userClient = userClient;
        _serviceCredentialsRepository = serviceCredentialsRepository;
        _dedicatedIpSensitiveDataRepository = dedicatedIpSensitiveDataRepository;
    }

    public async Task DeleteServiceCredentials()
    {
        await _serviceCredentialsRepository.DeleteServiceCredentials();
    }

    public async Task<ServiceCredentials> GetServiceCredentials(LocationType locationType, string? userId)
    {
        // A null or blank user ID makes even a dedicated IP location fall back to the regular
        // credentials.
        if (locationType == LocationType.DedicatedIp && !string.IsNullOrWhiteSpace(userId))
        {
            return await GetDedicatedIpServiceCredentials(userId);
        }

        return await GetServiceCredentials();
    }

    public async Task<ServiceCredentials> GetServiceCredentials()
    {
        // The '{ } data' pattern maps only a non-null stored value; otherwise serviceCredentials
        // is null.
        ServiceCredentials? serviceCredentials = await _serviceCredentialsRepository.GetServiceCredentials() is { } data ? ServiceCredentialsMapper.MapToModel(data) : null;
        if (serviceCredentials is not null)
        {
            return serviceCredentials;
        }

        // Reached only when nothing is stored. The fetched credentials are persisted so that later
        // calls are served from the repository.
        var user = await _userClient.GetUser();
        var newServiceCredentials = ServiceCredentialsMapper.MapToModel(user.ServiceCredentials);
        await _serviceCredentialsRepository.UpdateServiceCredentials(ServiceCredentialsMapper.MapToData(newServiceCredentials));

        return newServiceCredentials;
    }

    public async Task<bool> TryRefreshServiceCredentials()
    {
        ServiceCredentials? oldServiceCredentials = await _serviceCredentialsRepository.GetServiceCredentials() is { } data ? ServiceCredentialsMapper.MapToModel(data) : null;

        var user = await _userClient.GetUser();
        var serviceCredentials = ServiceCredentialsMapper.MapToModel(user.ServiceCredentials);

        // When the stored and fetched credentials compare equal, nothing is written and false is
        // returned. Otherwise the fetched ones replace the stored ones and true is returned.
        if (oldServiceCredentials == serviceCredentials)
        {
            return false;
        }

        await _serviceCredentialsRepository.UpdateServiceCredentials(ServiceCredentialsMapper.MapToData(serviceCredentials));
        return true;
    }

    private async Task<ServiceCredentials?> GetDedicatedIpServiceCredentials(string userId)
    {
        DedicatedIpSensitiveData? data = await _dedicatedIpSensitiveDataRepository.GetDedicatedData(userId);
        // Returns null when no dedicated IP data is stored for the user. Otherwise the stored
        // OpenVPN credentials go through MapToData.
        return data is null ? null : ServiceCredentialsMapper.MapToData(data.OpenVpnCredentials);
    }
}
