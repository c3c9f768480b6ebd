/*
 * Immutable command with the same required device name, flags and blocked category ids as the
 * settings command, but without its code.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record InitializeWebContentBlockerCommand : IWebContentBlockerFeatureCommand
    {
        public required string DeviceName { get; init; }
        public required bool IsEnabled { get; init; }
        public required bool IsProtected { get; init; }
        public required List<Guid> BlockedWebCategoryIds { get; init; }
    }
}
