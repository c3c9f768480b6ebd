/*
 * Event with no properties, so its type alone reports an engine connection failure.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class AntivirusEngineConnectionFailed
    {
    }
}
