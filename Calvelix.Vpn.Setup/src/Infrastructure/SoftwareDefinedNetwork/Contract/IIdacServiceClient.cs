/*
 * Declares a cancellable async SDN status query and a reroute to a named unit with optional
 * SdnOptions, both returning Option. It also declares an event raised with a string when an SDN
 * feature changes.
 */
using Calvelix.Domain.Functional;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;

public interface IIdacServiceClient
{
    Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken);

    Task<Option<ServerReply>> RerouteToSdnUnit(
        string sdnUnit,
        CancellationToken cancellationToken,
        SdnOptions? sdnOptions = null);

    event EventHandler<string> OnSdnFeatureChanged;
}
