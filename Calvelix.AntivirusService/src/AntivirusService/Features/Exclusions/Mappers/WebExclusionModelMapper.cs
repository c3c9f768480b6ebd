/*
 * Translates web exclusions and their type enum between the contract and persistence models. The
 * entity mappers hand the Type field to the enum mappers, so a type value missing from either
 * switch throws ArgumentOutOfRangeException and fails the whole entity conversion. Id, Url and
 * Domain are copied unchanged.
 */
using System;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using WebExclusionContract = TelleRen.Persistence.Contracts.Exclusions.WebExclusion;
using WebExclusionTypeContract = TelleRen.Persistence.Contracts.Exclusions.WebExclusionType;

namespace Calvelix.AntivirusService.Features.Exclusions.Mappers {
  public static class WebExclusionModelMapper {
    public static WebExclusionContract ToPersistence(this WebExclusion exclusion) {
      return new WebExclusionContract {
        Type = exclusion.Type.ToPersistence(),
        Id = exclusion.Id,
        Url = exclusion.Url,
        Domain = exclusion.Domain
      };
    }

    public static WebExclusion ToExternal(this WebExclusionContract exclusion) {
      return new WebExclusion {
        Id = exclusion.Id,
        Url = exclusion.Url,
        Domain = exclusion.Domain,
        Type = exclusion.Type.ToExternal()
      };
    }

    /// <summary>
    /// Members are matched by name, not by numeric value, so the two enums may order their members
    /// differently; the one spelling difference is SubDomain on the contract side and Subdomain on
    /// the persistence side.
    /// </summary>
    public static WebExclusionTypeContract ToPersistence(this WebExclusionType type) {
      return type switch {
        WebExclusionType.Url => WebExclusionTypeContract.Url,
        WebExclusionType.Domain => WebExclusionTypeContract.Domain,
        WebExclusionType.SubDomain => WebExclusionTypeContract.Subdomain,
        WebExclusionType.IPv4 => WebExclusionTypeContract.IPv4,
        _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
      };
    }

    /// <summary>
    /// This is the inverse of the mapping above; the synchronizer uses it to sort stored entries
    /// into URL and non-URL exclusions.
    /// </summary>
    public static WebExclusionType ToExternal(this WebExclusionTypeContract type) {
      return type switch {
        WebExclusionTypeContract.Url => WebExclusionType.Url,
        WebExclusionTypeContract.Domain => WebExclusionType.Domain,
        WebExclusionTypeContract.Subdomain => WebExclusionType.SubDomain,
        WebExclusionTypeContract.IPv4 => WebExclusionType.IPv4,
        _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
      };
    }
  }
}
