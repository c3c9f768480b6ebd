/*
 * MediatR request carrying a culture name string that must be set at creation; its handler returns
 * no value.
 */
using MediatR;

namespace Calvelix.AntivirusService.Features.Localization.Commands;

public record UpdateLanguageCommand : IRequest
{
    public required string CultureName { get; init; }
}
