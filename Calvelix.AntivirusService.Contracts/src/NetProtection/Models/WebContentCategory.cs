/*
 * Web content categories; Unknown is 0, the default for an unset value.
 */
namespace Calvelix.AntivirusService.Contracts.NetProtection.Models;

public enum WebContentCategory {
    Unknown,
    Safe,
    Malware,
    Phishing,
    Spam,
    Pua,
    Pua2,
    PotentialUnwantedSearchEngine
}
