/*
 * Persisted service flags; IsNewService starts as false and the initial service version is kept as
 * text.
 */
namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class ServiceSettings
    {
        public int Id { get; set; }
        public bool IsNewService { get; set; } = false;
        public string InitialServiceVersion { get; set; }
    }
}
