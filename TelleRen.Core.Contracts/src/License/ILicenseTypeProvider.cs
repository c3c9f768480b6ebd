/*
 * Reports asynchronously which of the three license levels is currently in effect.
 */
namespace TelleRen.Core.Contracts.License;

public interface ILicenseTypeProvider
{
    Task<LicenseType> GetCurrentLicenseType();
}

public enum LicenseType
{
    None,
    Limited,
    Full
}
