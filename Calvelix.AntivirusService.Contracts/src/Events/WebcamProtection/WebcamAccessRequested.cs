/*
 * Event for an app requesting webcam access, with flags for requests made by the service host or
 * the frame service.
 */
namespace Calvelix.AntivirusService.Contracts.Events.WebcamProtection
{
    public class WebcamAccessRequested
    {
        public string AppPath { get; set; }
        public bool IsRequestedByServiceHost { get; set; }
        public bool IsRequestedByFrameService { get; set; }
    }
}
