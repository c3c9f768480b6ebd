/*
 * Immutable command carrying a device name, enabled and protected flags, blocked category ids and
 * a code, all required at construction.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record ApplyWebContentBlockerSettingsCommand : IWebContentBlockerFeatureCommand
    {
        public required string DeviceName { get; init; }
        public required bool IsEnabled { get; init; }
        public required bool IsProtected { get; init; }
        /// <summary>
        /// Only the list reference is init-only, so its items can still change after the record is
        /// built.
        /// </summary>
        public required List<Guid> BlockedWebCategoryIds { get; init; }
        public required string Code { get; init; }
    }
}
