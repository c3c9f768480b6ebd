using Calvelix.Service.Features.VpnConnection.OpenVpn.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.OpenVpn;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.ServiceCredentials;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Mappers;

#pragma warning disable SA1600 // Don't care about doc comments in internal mappers.

/// <summary>
/// Mapper for credentials.
/// </summary>
public static class ServiceCredentialsMapper
{
    /// <summary>
    /// Map data model to service credentials model.
    /// </summary>
    public static ServiceCredentials MapToModel(this ServiceCredentialsData data)
    {
        // Values are copied as they are, so null or empty strings carry over unchanged.
        return new ServiceCredentials
        {
            Username = data.Username,
            Password = data.Password
        };
    }

    /// <summary>
    /// Map API model to service credentials model.
    /// </summary>
    public static ServiceCredentials MapToModel(this Calvelix.API.Models.ServiceCredentials apiModel)
    {
        return new ServiceCredentials
        {
            Username = apiModel.Username,
            Password = apiModel.Password
        };
    }

    /// <summary>
    /// Map service credentials model to data model.
    /// </summary>
    public static ServiceCredentialsData MapToData(this ServiceCredentials model)
    {
        return new ServiceCredentialsData
        {
            Username = model.Username,
            Password = model.Password
        };
    }

    /// <summary>
    /// Map OpenVPN config data to service credentials model.
    /// </summary>
    public static ServiceCredentials MapToData(this OpenVpnConfigData model)
    {
        // Returns the service credentials model, not a data type, and takes only the username and
        // password from the config data.
        return new ServiceCredentials
        {
            Username = model.Username,
            Password = model.Password
        };
    }
}
