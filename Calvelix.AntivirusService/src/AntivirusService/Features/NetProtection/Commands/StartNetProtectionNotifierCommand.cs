/*
 * Data-free MediatR request; sending it yields no result value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands
{
    public record StartNetProtectionNotifierCommand : IRequest;
}
