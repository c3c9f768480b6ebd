/*
 * Event with no properties; its type alone reports an expiring antivirus license.
 */
namespace Calvelix.AntivirusService.Contracts.Events
{
    public class AntivirusLicenseIsExpiring
    {
    }
}
