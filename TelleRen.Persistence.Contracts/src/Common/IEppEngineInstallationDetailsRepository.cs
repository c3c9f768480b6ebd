/*
 * Async contract that writes an installation record and reads back the latest one, using the same
 * data type both ways.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Common
{
  public interface IEppEngineInstallationDetailsRepository
  {
    Task<EppEngineInstallationDetails> GetLastEngineInstallationDetails();
    Task SetEngineInstallationDetails(EppEngineInstallationDetails eppEngineInstallationDetails);
  }
}
