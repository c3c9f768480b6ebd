/*
 * Declares a GetOrCreate accessor for an IDACService.IDACServiceClient.
 */
using Calvelix.IdacProto;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;

public interface IIdacServiceClientFactory
{
    IDACService.IDACServiceClient GetOrCreate();
}
