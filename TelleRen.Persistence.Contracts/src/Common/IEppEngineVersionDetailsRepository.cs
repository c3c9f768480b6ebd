/*
 * Async contract that reads and replaces the whole version record, with a separate getter for just
 * its nullable report time.
 */
using System;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Common;

public interface IEppEngineVersionDetailsRepository
{
  public Task<EppEngineVersionDetails> GetEppEngineVersionDetails();

  public Task<DateTime?> GetLastEngineReportTime();

  public Task SetEppEngineVersionDetails(EppEngineVersionDetails eppEngineVersionDetails);
}
