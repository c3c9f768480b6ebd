/*
 * Request with no parameters, sent through MediatR, whose handler replies with a single bool on
 * whether network protection is initialized.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.NetProtection.Queries;

public record IsNetProtectionInitializedQuery : IRequest<bool>;
