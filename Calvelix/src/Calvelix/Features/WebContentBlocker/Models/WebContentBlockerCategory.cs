/*
 * Holds one blocker category: required identity fields, a bit flag and an applied status.
 */
using System;

namespace Calvelix.Features.WebContentBlocker.Models
{
    public record WebContentBlockerCategory
    {
        public required Guid Id { get; init; }
        public required ulong BitwiseFlag { get; init; }
        public required string Name { get; init; }
        public required string Slug { get; init; }
        /// <summary>
        /// The only settable member, so the applied status can change after creation.
        /// </summary>
        public bool IsApplied { get; set; }
    }
}
