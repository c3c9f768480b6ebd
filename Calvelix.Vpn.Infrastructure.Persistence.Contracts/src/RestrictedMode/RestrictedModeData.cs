/*
 * Single-flag immutable record. Its protected copy constructor copies IsNoBordersEnabled for
 * `with` expressions, and SetsRequiredMembers exempts that path from the required-member check.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.RestrictedMode;

public record RestrictedModeData
{
    [SetsRequiredMembers]
    protected RestrictedModeData(RestrictedModeData original)
    {
        IsNoBordersEnabled = original.IsNoBordersEnabled;
    }

    public RestrictedModeData()
    {
    }

    public required bool IsNoBordersEnabled { get; init; }
}
