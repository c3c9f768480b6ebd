/*
 * Data choice values stored as uint, counting up from File at 1, so Certificate is 5.
 */
namespace Calvelix.Utilities.Security.WinTrust;

// https://docs.microsoft.com/en-gb/windows/desktop/api/wintrust/ns-wintrust-_wintrust_data#members
enum WinTrustDataChoice : uint
{
    File = 1,
    Catalog,
    Blob,
    Signer,
    Certificate
}
