/*
 * Database entity storing a named report as optional raw JSON text.
 */
namespace TelleRen.Persistence.EntityFramework.Models
{
    public class Report
    {
        public string Name { get; set; }
        public string? ReportJson { get; set; }
    }
}
