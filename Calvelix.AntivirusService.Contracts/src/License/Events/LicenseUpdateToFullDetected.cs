/*
 * Holds no data, so handlers can only react to its type.
 */
namespace Calvelix.AntivirusService.Contracts.License.Events;

public class LicenseUpdateToFullDetected
{
}
