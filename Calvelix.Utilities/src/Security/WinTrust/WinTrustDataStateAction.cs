/*
 * State actions numbered implicitly from 0, so Ignore is 0, Verify is 1 and AutoCacheFlush is 4.
 */
namespace Calvelix.Utilities.Security.WinTrust;

// https://docs.microsoft.com/en-gb/windows/desktop/api/wintrust/ns-wintrust-_wintrust_data#members
enum WinTrustDataStateAction : uint
{
    Ignore,
    Verify,
    Close,
    AutoCache,
    AutoCacheFlush
}
