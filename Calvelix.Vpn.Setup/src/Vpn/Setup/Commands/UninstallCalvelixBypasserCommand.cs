/*
 * Empty MediatR request record; sending it runs its handler and yields no value.
 */
namespace Calvelix.Vpn.Setup.Commands;

using MediatR;

public record UninstallCalvelixBypasserCommand : IRequest;
