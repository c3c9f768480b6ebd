/*
 * Copies a list of dedicated-IP records, given in the contract model, into the repository. Each
 * record is mapped to the repository's model and then inserted, and the outcome is reported as a
 * bool instead of an exception.
 */
using MediatR;
using Calvelix.Service.Features.DedicatedIp.Mappers;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;

namespace Calvelix.Service.Features.DedicatedIp.Commands.Handlers;

public class DedicatedIpSensitiveStorageMigrationHandler(IDedicatedIpSensitiveDataRepository dedicatedIpSensitiveDataRepository) :
    IRequestHandler<MigrateOldDipDataCommand, bool>
{
    private readonly IDedicatedIpSensitiveDataRepository _dedicatedIpSensitiveDataRepository = dedicatedIpSensitiveDataRepository;
    
    public async Task<bool> Handle(MigrateOldDipDataCommand request, CancellationToken cancellationToken)
    {
        try
        {
            // Records are inserted one at a time in list order, and an empty list inserts nothing
            // and returns true. If an insert fails, the rest are skipped and nothing here undoes
            // the earlier inserts.
            foreach (var oldDipData in request.OldDipData)
            {
                await _dedicatedIpSensitiveDataRepository.InsertDedicatedIpData(DedicatedIpSensitiveDataMapper.MapDedicatedIpData(oldDipData));
            }
        }
        catch (Exception)
        {
            // Any exception, including one thrown by the mapper, becomes false, so the caller gets
            // no error details.
            return false;
        }

        return true;
    }
}
