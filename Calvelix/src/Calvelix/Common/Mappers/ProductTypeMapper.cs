/*
 * Turns a product type into the feature whose availability governs it, as an extension method on
 * ProductType. Several product types share the VPN feature, so the mapping is many-to-one. Alert,
 * for example, maps straight to AvailableFeature.Alert.
 */
using System;
using Calvelix.Common.Models;
using Calvelix.Domain.Features.FeaturesAvailability;

namespace Calvelix.Common.Mappers
{
    public static class ProductTypeMapper
    {
        /// <summary>
        /// General, Vpn and Settings need no feature beyond the VPN and map to Vpn.
        /// </summary>
        public static AvailableFeature ToAvailableFeature(this ProductType productType)
        {
            // Any value not listed, such as an integer cast to ProductType, throws
            // ArgumentOutOfRangeException carrying that value.
            return productType switch
            {
                ProductType.General     => AvailableFeature.Vpn,
                ProductType.Vpn         => AvailableFeature.Vpn,
                ProductType.Antivirus   => AvailableFeature.Antivirus,
                ProductType.Alert       => AvailableFeature.Alert,
                ProductType.AlternativeId => AvailableFeature.AlternativeId,
                ProductType.Search      => AvailableFeature.Search,
                ProductType.Settings    => AvailableFeature.Vpn,
                _ => throw new ArgumentOutOfRangeException(nameof(productType), productType, null)
            };
        }
    }
}
