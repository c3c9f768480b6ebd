/*
 * Carries the inputs for one diagnostics collection: requester identity, a tag and description,
 * two local folder paths, bypasser data and a domain name.
 */
using Calvelix.Infrastructure.Diagnostics.Contracts.Bypasser;

namespace Calvelix.ServiceContracts.Common;

/// <summary>
/// Every member is required, so an object initializer that omits any one of the eight fails to
/// compile.
/// </summary>
public record DiagnosticsCollectionModel
{
    public required string Email { get; init; }

    public required string Tag { get; init; }

    public required string UserId { get; init; }

    public required string Description { get; init; }

    public required string AppDataPath { get; init; }

    public required string TempFolder { get; init; }

    public required BypasserDataDto BypasserData { get; init; }

    public required string DomainName { get; init; }
}
