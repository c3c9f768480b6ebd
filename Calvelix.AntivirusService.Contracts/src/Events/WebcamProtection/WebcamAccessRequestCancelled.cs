/*
 * Event with no properties; its type alone reports a cancelled webcam access request.
 */
namespace Calvelix.AntivirusService.Contracts.Events.WebcamProtection
{
    public class WebcamAccessRequestCancelled
    {
    }
}
