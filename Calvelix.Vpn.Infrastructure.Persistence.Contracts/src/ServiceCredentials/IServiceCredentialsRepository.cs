/*
 * Stores one set of service credentials, replaced whole on update and read or deleted without any
 * key.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;

public interface IServiceCredentialsRepository
{
    Task UpdateServiceCredentials(ServiceCredentialsData serviceCredentialsData);
    Task DeleteServiceCredentials();
    Task<ServiceCredentialsData> GetServiceCredentials();
}
