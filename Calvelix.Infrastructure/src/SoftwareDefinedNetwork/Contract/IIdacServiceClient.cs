/*
 * IDAC service client that reads SDN status, reroutes to a named SDN unit with optional options,
 * and raises a string event when an SDN feature changes. Both calls return an Option.
 */
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract;

public interface IIdacServiceClient
{
    event EventHandler<string> OnSdnFeatureChanged;
    Task<Option<SdnStatus>> GetSdnStatus(CancellationToken cancellationToken);
    Task<Option<ServerReply>> RerouteToSdnUnit(string sdnUnit, CancellationToken cancellationToken, SdnOptions? sdnOptions = default);
}
