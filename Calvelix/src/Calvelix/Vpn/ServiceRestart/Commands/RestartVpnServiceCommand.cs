/*
 * MediatR request with no payload; plain IRequest means handlers return no response value.
 */
using MediatR;

namespace Calvelix.Vpn.ServiceRestart.Commands;

public record RestartVpnServiceCommand : IRequest;
