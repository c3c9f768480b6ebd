/*
 * Record holding one required onboarding timeout, with SectionName naming its configuration
 * section; the copy constructor carries the timeout into copies.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Application;

public record NetProtectionOptions
{
    public required TimeSpan NetProtectionOnboardingTimeout { get; init; }

    public const string SectionName = "netProtectionOptions";

    /// <inheritdoc />
    [SetsRequiredMembers]
    protected NetProtectionOptions(NetProtectionOptions original)
    {
        NetProtectionOnboardingTimeout = original.NetProtectionOnboardingTimeout;
    }
}
