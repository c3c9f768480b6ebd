/*
 * Content categories with explicit values 0 to 7, so their numbers stay fixed even if members are
 * reordered.
 */
namespace TelleRen.Persistence.Contracts.NetProtection;

public enum WebContentCategory
{
  Unknown = 0,
  Safe = 1,
  Malware = 2,
  Phishing = 3,
  Spam = 4,
  Pua = 5,
  Pua2 = 6,
  PotentialUnwantedSearchEngine = 7
}
