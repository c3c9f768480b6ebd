/*
 * Trusted application with an id, app path, icon path and display name.
 */
namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class TrustedApp
    {
        public int Id { get; set; }
        public string AppPath { get; set; }
        public string IconPath { get; set; }
        public string Name { get; set; }
    }
}
