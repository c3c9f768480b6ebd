/*
 * Translates feature name strings from outside the domain into AvailableFeature values through a
 * fixed, case-insensitive lookup table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calvelix.Domain.Features.FeaturesAvailability;

namespace Calvelix.Infrastructure.Features.Mappers;

public static class AvailableFeaturesModelMapper
{
    /// <summary>
    /// Keys match without regard to case, so "VPN" and "vpn" both give Vpn; keys map to the listed
    /// members exactly as written.
    /// </summary>
    private static readonly Dictionary<string, AvailableFeature> _featureMap = new(StringComparer.InvariantCultureIgnoreCase)
    {
        { "vpn", AvailableFeature.Vpn },
        { "search", AvailableFeature.Search },
        { "identity", AvailableFeature.Alert },
        { "antivirus", AvailableFeature.Antivirus },
        { "dedicated_ip", AvailableFeature.DedicatedIp },
        { "alternative_id", AvailableFeature.AlternativeId },
        { "alternative_id_number", AvailableFeature.AlternativeIdPhoneNumber },
        { "web_blocker", AvailableFeature.WebContentBlocker },
        { "email_scam_checker", AvailableFeature.EmailScamChecker }
    };

    /// <summary>
    /// Null input gives an empty array, unknown names are dropped, and duplicates are removed in
    /// first-seen order, so ["Search", "vpn", "x", "VPN"] gives [Search, Vpn].
    /// </summary>
    public static AvailableFeature[] MapFeatures(IEnumerable<string> features)
    {
        if (features == null)
        {
            return Array.Empty<AvailableFeature>();
        }

        return features
            .Where(_featureMap.ContainsKey)
            .Select(feature => _featureMap[feature])
            .Distinct()
            .ToArray();
    }
}
