/*
 * Products or areas of the app; General is the zero default value.
 */
namespace Calvelix.Common.Models;

public enum ProductType
{
    General,
    Vpn,
    Antivirus,
    Alert,
    AlternativeId,
    Search,
    Settings
}
