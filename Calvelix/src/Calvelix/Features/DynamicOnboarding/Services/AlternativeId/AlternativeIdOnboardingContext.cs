/*
 * Holds four required, init-only values that compare by value as a record: an alternative email,
 * its Guid, an active flag and a linked email.
 */
using System;

namespace Calvelix.Features.DynamicOnboarding.Services.AlternativeId;

public record AlternativeIdOnboardingContext
{
	public required string AltEmail { get; init; }
	public required Guid AltEmailId { get; init; }
	public required bool IsAltEmailActive { get; init; }
	public required string LinkedEmail { get; init; }
}
