/*
 * License kinds; None is 0, which is also the default of an unset field.
 */
namespace Calvelix.AntivirusService.Contracts.License.Models;

public enum LicenseType {
    None,
    Limited,
    Full,
    LocalOnly
}
