/*
 * Converts the two-factor request purpose between the feature's own enum and the service contract
 * enum, in both directions. Each direction maps Locking, Unlocking and Saving to the member of the
 * same name. Any other value, such as an integer cast to the enum, throws
 * ArgumentOutOfRangeException naming the purpose parameter. A member added to either enum must
 * therefore be added to both switches.
 */
using System;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Mappers;

public static class TwoFactorAuthenticationRequestPurposeMapper
{
    /// <summary>
    /// Unqualified, the enum name resolves to the service contract type through the using
    /// directive, so the feature enum is written with its namespace.
    /// </summary>
    public static TwoFactorAuthenticationRequestPurpose ToExternal(this Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose purpose)
    {
        return purpose switch
        {
            Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose.Locking => TwoFactorAuthenticationRequestPurpose.Locking,
            Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose.Unlocking => TwoFactorAuthenticationRequestPurpose.Unlocking,
            Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose.Saving => TwoFactorAuthenticationRequestPurpose.Saving,
            _ => throw new ArgumentOutOfRangeException(nameof(purpose), purpose, null),
        };
    }

    public static Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose ToInternal(this TwoFactorAuthenticationRequestPurpose purpose)
    {
        return purpose switch
        {
            TwoFactorAuthenticationRequestPurpose.Locking => Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose.Locking,
            TwoFactorAuthenticationRequestPurpose.Unlocking => Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose.Unlocking,
            TwoFactorAuthenticationRequestPurpose.Saving => Features.WebContentBlocker.Models.TwoFactorAuthenticationRequestPurpose.Saving,
            _ => throw new ArgumentOutOfRangeException(nameof(purpose), purpose, null),
        };
    }
}
