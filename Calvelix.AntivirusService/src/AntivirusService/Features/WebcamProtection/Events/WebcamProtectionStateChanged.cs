/*
 * Event record reporting the new webcam protection on/off state and why it changed.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Events;

public record WebcamProtectionStateChanged: IEvent
{
    /// <summary>
    /// Both properties are required and init-only, so each sender sets them once at creation.
    /// </summary>
    public required bool IsOn { get; init; }
    public required ProtectionStatusChangeReason StatusChangeReason { get; init; }
}
