/*
 * UI context values: Execute is 0, and Install follows implicitly as 1.
 */
namespace Calvelix.Utilities.Security.WinTrust;

enum WinTrustDataUIContext : uint
{
    Execute = 0,
    Install
}
