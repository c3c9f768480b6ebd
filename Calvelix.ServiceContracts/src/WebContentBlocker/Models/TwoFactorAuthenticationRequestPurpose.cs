/*
 * Purposes a two-factor request can serve; values are implicit, so reordering members renumbers
 * them.
 */
namespace Calvelix.ServiceContracts.WebContentBlocker.Models;

public enum TwoFactorAuthenticationRequestPurpose
{
    Locking,
    Unlocking,
    Saving,
}
