/*
 * Stores named reports as JSON text, one row per name. Saving serializes any object with
 * Newtonsoft.Json and then updates or inserts the row inside Execute. Reading fetches the row by
 * name and deserializes its JSON back into the type the caller asks for.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.Reporting;
using TelleRen.Persistence.EntityFramework.Models;

namespace TelleRen.Persistence.EntityFramework.Repositories;

public class ReportRepository : RepositoryBase<Report>, IReportRepository
{
    public ReportRepository(PersistenceOptions persistenceOptions) : base(persistenceOptions)
    {
    }

    public async Task<TReport> GetReport<TReport>(string reportName)
    {
        // SingleOrDefaultAsync throws if more than one row has this name, whereas the save path
        // takes the first match.
        var report = await QueryAsync((db) => db.SingleOrDefaultAsync(r => r.Name == reportName));
        return DeserializeReport<TReport>(report);
    }

    public async Task SaveReport<TReport>(string reportName, TReport report)
    {
        string reportJson = JsonConvert.SerializeObject(report);
        await Execute(async db =>
        {
            // A save updates the row of that name if one exists, else adds a new row.
            var existing = await db.FirstOrDefaultAsync(r => r.Name == reportName);
            if (existing != null)
                existing.ReportJson = reportJson;
            else
                db.Add(new Report { Name = reportName, ReportJson = reportJson});
        });
    }
    private static TReport DeserializeReport<TReport>(Report report)
    {
        // A missing report yields default(TReport) rather than an exception: null for reference
        // types, zero or false for value types.
        return report == null
            ? default
            : JsonConvert.DeserializeObject<TReport>(report.ReportJson);

    }
}
