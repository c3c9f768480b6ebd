using System;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Resiliency.Options
{
    /// <summary>
    /// All three values must be set at creation; record equality compares them by value.
    /// </summary>
    public record RestrictedModeOptions
    {
        public const string RestrictedModeOptionsName = "restrictedModeOptions";

        public required bool IsDefaultDomainBlockedForTestingPurpose { get; init; }
        public required TimeSpan RestrictedModeCheckInterval { get; init; }
        public required TimeSpan RestrictedModeDomainCheckTimeout { get; init; }
    }
}
