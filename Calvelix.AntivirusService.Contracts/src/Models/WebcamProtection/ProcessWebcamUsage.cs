/*
 * Process id and app path of a process using the webcam.
 */
namespace Calvelix.AntivirusService.Contracts.Models.WebcamProtection
{
    public class ProcessWebcamUsage
    {
        public int ProcessId { get; set; }
        public string AppPath { get; set; }
    }
}
