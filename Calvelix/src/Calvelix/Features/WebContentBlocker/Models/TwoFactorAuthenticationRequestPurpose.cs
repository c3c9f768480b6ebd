/*
 * Purpose of a two-factor request: locking, unlocking, or saving.
 */
namespace Calvelix.Features.WebContentBlocker.Models;

public enum TwoFactorAuthenticationRequestPurpose
{
    Locking,
    Unlocking,
    Saving
}
