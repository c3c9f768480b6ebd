/*
 * Holds one threat's data; all five properties are required and init-only, so they are set once at
 * creation.
 */
using System;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace TelleRen.Threats.Models {
    public record Threat {
        public required int Id { get; init; }
        public required string FileExtension { get; init; }
        public required string FileName { get; init; }
        public required ThreatResolveAction ResolveAction { get; init; }
        public required string Type { get; init; }
    }
}
