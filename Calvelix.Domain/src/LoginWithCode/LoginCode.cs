/*
 * Holds a login code with its hash and expiry value, and rejects an empty code or hash when it is
 * built.
 */
using JetBrains.Annotations;
using Calvelix.Utilities;

namespace Calvelix.Domain.LoginWithCode;

[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
public class LoginCode
{
    public LoginCode(int expiresAfter, string code, string hash)
    {
        Guard.NotEmpty(code, nameof(code));
        Guard.NotEmpty(hash, nameof(hash));

        ExpiresAfter = expiresAfter;
        Code = code;
        Hash = hash;
    }

    public int ExpiresAfter { get; }
    public string Code { get; }
    public string Hash { get; }
}
