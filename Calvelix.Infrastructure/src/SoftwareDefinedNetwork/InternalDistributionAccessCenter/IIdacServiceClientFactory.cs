/*
 * Returns an IDACService client, creating one when needed.
 */
using Calvelix.IdacProto;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.InternalDistributionAccessCenter;

public interface IIdacServiceClientFactory
{
    IDACService.IDACServiceClient GetOrCreate();
}
