/*
 * Event giving the path of the app whose webcam access was approved.
 */
namespace Calvelix.AntivirusService.Contracts.Events.WebcamProtection
{
    public class WebcamAccessApproved
    {
        public string AppPath { get; set; }
    }
}
