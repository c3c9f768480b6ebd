using System;
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Resiliency.Options
{
    /// <summary>
    /// The first three values must be set at creation; record equality compares them by value.
    /// </summary>
    public record RestrictedModeOptions
    {
        public const string RestrictedModeOptionsName = "restrictedModeOptions";

        public required bool IsDefaultDomainBlockedForTestingPurpose { get; init; }
        public required TimeSpan RestrictedModeCheckInterval { get; init; }
        public required TimeSpan RestrictedModeDomainCheckTimeout { get; init; }

        /// <summary>
        /// Addresses whose PTR names are tried when the standard domain is blocked.
        /// </summary>
        public string[] PtrAddresses { get; init; } = Array.Empty<string>();

        /// <summary>
        /// Alternative domains and addresses; the day of the given time picks one of each.
        /// </summary>
        public string[] TimeBasedDomains { get; init; } = Array.Empty<string>();
        public string[] TimeBasedIps { get; init; } = Array.Empty<string>();
    }
}
