/*
 * Init-only record of device configuration; each property is required, so object initializers must
 * set all five.
 */
using System;
namespace Calvelix.API.Models.WebContentBlocker;
public record DeviceConfigRequestDto
{
    public required bool IsEnabled { get; init; }
    public required bool IsProtected { get; init; }
    public required string State { get; init; }
    public required Guid[] Categories { get; init; }
    public required string TwoFaCode { get; init; }
}
