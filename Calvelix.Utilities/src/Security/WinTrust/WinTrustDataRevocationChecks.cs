/*
 * Revocation check setting as a uint: None is 0, WholeChain is 1.
 */
namespace Calvelix.Utilities.Security.WinTrust;

enum WinTrustDataRevocationChecks : uint
{
    None = 0,
    WholeChain = 1
}
