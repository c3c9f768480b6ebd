/*
 * UI choice values numbered from 1 upward, so NoGood ends up as 4.
 */
namespace Calvelix.Utilities.Security.WinTrust;

enum WinTrustDataUIChoice : uint
{
    All = 1,
    None,
    NoBad,
    NoGood
}
