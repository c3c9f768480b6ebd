/*
 * License levels, implicitly numbered None=0, Limited=1, Full=2 in declaration order.
 */
namespace TelleRen.Persistence.Contracts.License;

public enum LicenseType
{
  None,
  Limited,
  Full
}
