/*
 * Named report whose content is kept as a JSON string.
 */
namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class Report
    {
        public string Name { get; set; }
        public string ReportJson { get; set; }
    }
}
