/*
 * Event with no properties; its type alone reports that threats were reviewed.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ThreatsReviewed
    {
    }
}
