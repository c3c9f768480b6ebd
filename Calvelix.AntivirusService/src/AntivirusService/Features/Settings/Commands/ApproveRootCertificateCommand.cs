/*
 * Empty MediatR request with no payload, which its handler completes without returning a result
 * value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Settings.Commands;

public record ApproveRootCertificateCommand : IRequest;
