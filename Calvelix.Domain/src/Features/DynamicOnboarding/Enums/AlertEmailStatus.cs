/*
 * Statuses of an alert email; Other comes first and is the default value.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Enums;

public enum AlertEmailStatus
{
    Other,
    Pending,
    Active,
    Scanning,
    ActiveNoMembership,
    ActiveWithPause,
    UserExists,
    UserDoesNotExistAndInvitedToRegister
}
