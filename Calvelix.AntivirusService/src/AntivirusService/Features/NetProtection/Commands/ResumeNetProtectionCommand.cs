/*
 * Data-free MediatR request; all instances compare equal, and its handler returns nothing.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Commands;

public record ResumeNetProtectionCommand : IRequest;
