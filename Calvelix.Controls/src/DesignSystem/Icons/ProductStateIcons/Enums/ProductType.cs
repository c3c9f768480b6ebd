/*
 * Products that a product state icon can represent, from VPN to dedicated IP.
 */
namespace Calvelix.Controls.DesignSystem.Icons.ProductStateIcons.Enums
{
    public enum ProductType
    {
        Vpn,
        Alert,
        AlternativeId,
        Antivirus,
        Search,
        CleanWeb,
        DedicatedIp
    }
}
