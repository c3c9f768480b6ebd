/*
 * Carries no fields; receivers learn everything from the message type alone.
 */
namespace Calvelix.AntivirusService.Contracts.License.Events;

public class LicenseUpdateFailed
{
}
