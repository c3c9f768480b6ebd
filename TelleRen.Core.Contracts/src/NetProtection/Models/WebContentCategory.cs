/*
 * Web content categories with fixed integer values. Unknown is 0, so it is also the enum's default
 * value.
 */
namespace TelleRen.Core.Contracts.NetProtection.Models
{
    public enum WebContentCategory
    {
        Unknown = 0,
        Safe = 1,
        Malware = 2,
        Phishing = 3,
        Spam = 4,
        Pua = 5,
        Pua2 = 6,
        PotentialUnwantedSearchEngine = 7,
    }
}
