/*
 * Payload-free MediatR request; because it implements IRequest with no type argument, sending it
 * yields no value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Settings.Commands;

public record RejectRootCertificateCommand : IRequest;
