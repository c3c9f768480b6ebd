/*
 * Handles reads and writes of stored dedicated-IP data in one MediatR handler class. Each command
 * or query type has its own Handle overload, and each one forwards the request's fields to the
 * injected IDedicatedIpSensitiveDataRepository. Reads convert the repository's record into the
 * contract's DedicatedIpSensitiveData through DedicatedIpSensitiveDataMapper, and credential or
 * key-pair writes convert the other way. Records are addressed by the integer id that the insert
 * returns. No handler keeps state between calls.
 */
using MediatR;
using Calvelix.Service.Features.DedicatedIp.Commands.Handlers;
using Calvelix.Service.Features.DedicatedIp.Mappers;
using Calvelix.Service.Features.DedicatedIp.Queries;
using Calvelix.ServiceContracts.DedicatedIp.Models;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;
using DedicatedIpSensitiveData = Calvelix.ServiceContracts.DedicatedIp.Models.DedicatedIpSensitiveData;

namespace Calvelix.Service.Features.DedicatedIp.Commands.Handlers;

public class DedicatedIpSensitiveStorageHandler(IDedicatedIpSensitiveDataRepository dedicatedIpSensitiveDataRepository) :
    IRequestHandler<DeleteDedicatedIpDataCommand>,
    IRequestHandler<UpdateExpirationDateCommand>,
    IRequestHandler<UpdateIsAnonymousCommand>,
    IRequestHandler<UpdateWireGuardKeyPairCommand>,
    IRequestHandler<UpdateOpenVpnCredentialsCommand>,
    IRequestHandler<DedicatedDataByIdQuery, DedicatedIpSensitiveData?>,
    IRequestHandler<InsertDedicatedIpDataCommand, int>,
    IRequestHandler<DedicatedDataByUserIdQuery, DedicatedIpSensitiveData?>
{
    private readonly IDedicatedIpSensitiveDataRepository _dedicatedIpSensitiveDataRepository = dedicatedIpSensitiveDataRepository;

    /// <summary>
    /// Removes the record with the given id, and the command's empty result does not say whether a
    /// record existed.
    /// </summary>
    public async Task Handle(DeleteDedicatedIpDataCommand request, CancellationToken cancellationToken)
    {
        await _dedicatedIpSensitiveDataRepository.DeleteDedicatedIpData(request.Id);
    }

    public async Task<DedicatedIpSensitiveData?> Handle(DedicatedDataByIdQuery request,
        CancellationToken cancellationToken)
    {
        var dedicatedIpData = await _dedicatedIpSensitiveDataRepository.GetDedicatedData(request.Id);
        // A missing record yields null instead of a mapped object, so callers must check the
        // result before use.
        return dedicatedIpData is not null ? DedicatedIpSensitiveDataMapper.MapDedicatedIpData(dedicatedIpData) : null;
    }

    public async Task<DedicatedIpSensitiveData?> Handle(DedicatedDataByUserIdQuery request, CancellationToken cancellationToken)
    {
        // Does the same lookup and mapping as the id query, but it is keyed on the request's
        // UserId, and a missing record again yields null.
        var dedicatedIpData = await _dedicatedIpSensitiveDataRepository.GetDedicatedData(request.UserId);
        return dedicatedIpData is not null ? DedicatedIpSensitiveDataMapper.MapDedicatedIpData(dedicatedIpData) : null;
    }


    /// <summary>
    /// Creates a record from the user id, token, anonymity flag and expiration date, then returns
    /// the id the repository assigns to it.
    /// </summary>
    public async Task<int> Handle(InsertDedicatedIpDataCommand request,
        CancellationToken cancellationToken)
    {
        var id = await _dedicatedIpSensitiveDataRepository.InsertDedicatedIpData(request.UserId,
            request.Token, request.IsAnonymous, request.ExpirationDate);

        return id;
    }
    
    /// <summary>
    /// Changes only the expiration date of the record with the given id.
    /// </summary>
    public async Task Handle(UpdateExpirationDateCommand request, CancellationToken cancellationToken)
    {
        await _dedicatedIpSensitiveDataRepository.UpdateExpirationDate(request.Id, request.ExpirationDate);
    }

    /// <summary>
    /// Changes only the anonymity flag of the record with the given id.
    /// </summary>
    public async Task Handle(UpdateIsAnonymousCommand request, CancellationToken cancellationToken)
    {
        await _dedicatedIpSensitiveDataRepository.UpdateIsAnonymous(request.Id, request.IsAnonymous);
    }

    public async Task Handle(UpdateOpenVpnCredentialsCommand request, CancellationToken cancellationToken)
    {
        // The repository takes its own model, so the contract credentials are converted first;
        // null credentials stay null and clear the stored ones.
        await _dedicatedIpSensitiveDataRepository.UpdateOpenVpnCredentials(request.Id,
            request.ServiceCredentials?.MapOpenVpnCredentials());
    }

    public async Task Handle(UpdateWireGuardKeyPairCommand request, CancellationToken cancellationToken)
    {
        // The key pair is converted to the repository's model before it is saved; a null key pair
        // stays null and clears the stored one.
        await _dedicatedIpSensitiveDataRepository.UpdateWireGuardKeyPair(request.Id,
            request.KeyPair?.MapWireguardKeyPair());
    }
}
