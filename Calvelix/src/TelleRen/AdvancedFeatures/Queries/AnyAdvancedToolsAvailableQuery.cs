using MediatR;

namespace TelleRen.AdvancedFeatures.Queries;

/// <summary>
/// Asks whether any advanced (extra) tool can be shown; AdvancedToolsQueryHandler answers.
/// </summary>
public record AnyAdvancedToolsAvailableQuery : IRequest<bool>;
