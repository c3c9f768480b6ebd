/*
 * MediatR request with no data; sending it yields a CultureInfo from its handler.
 */
using MediatR;
using System.Globalization;

namespace Calvelix.AntivirusService.Features.Localization.Queries;

public record CurrentLanguageQuery : IRequest<CultureInfo>;
