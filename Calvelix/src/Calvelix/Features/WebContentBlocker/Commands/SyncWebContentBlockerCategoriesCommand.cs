using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Fetches the blockable categories again.
/// </summary>
public record SyncWebContentBlockerCategoriesCommand : IRequest;
