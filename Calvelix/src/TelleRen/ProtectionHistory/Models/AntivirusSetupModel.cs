/*
 * Immutable record whose only data is a required time, which callers must set when they create it.
 */
using System;

namespace TelleRen.ProtectionHistory.Models
{
    public record AntivirusSetupModel
    {
        public required DateTime Time { get; init; }
    }
}
