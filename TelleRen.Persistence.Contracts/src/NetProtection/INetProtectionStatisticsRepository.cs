/*
 * Async counter contract: read the current int count, add a given amount to it, or reset it.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.NetProtection
{
  public interface INetProtectionStatisticsRepository
  {
    Task<int> GetMaliciousWebsitesBlockedCount();

    Task IncreaseMaliciousWebsitesBlockedCountBy( int byCount );

    Task ResetMaliciousWebsitesBlockedCount();
  }
}
