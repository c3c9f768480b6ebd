/*
 * Data-free MediatR request whose handler completes without returning a value.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record RestoreNetworkAdaptersCommand : IRequest;
