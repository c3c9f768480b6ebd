/*
 * Loads and saves typed reports by name.
 */
namespace TelleRen.Persistence.Repositories;

using System.Threading.Tasks;

public interface IReportRepository
{
    Task<TReport> GetReport<TReport>(string reportName);

    Task SaveReport<TReport>(string reportName, TReport report);
}
