/*
 * Record with no members; any two instances are equal under record value equality.
 */
namespace Calvelix.Features.DynamicOnboarding.Messages;

public record LastDialogClosed;
