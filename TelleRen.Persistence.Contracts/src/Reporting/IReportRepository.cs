/*
 * Async contract storing reports under a string name, with the report type chosen by the caller's
 * generic argument.
 */
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Reporting;

public interface IReportRepository
{
    Task<TReport> GetReport<TReport>( string reportName );

    Task SaveReport<TReport>( string reportName, TReport report );
}
