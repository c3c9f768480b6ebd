/*
 * Converts scan exclusions between the contract model and the persistence Exclusion entity in both
 * directions, copying FileName and FilePath and nothing else.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Features.Exclusions.Mappers {
  public static class ScanExclusionModelMapper {
    public static TelleRen.Persistence.Contracts.Exclusions.Exclusion ToPersistence(this ScanExclusion scanExclusion) {
      return new TelleRen.Persistence.Contracts.Exclusions.Exclusion {
        FileName = scanExclusion.FileName,
        FilePath = scanExclusion.FilePath
      };
    }

    public static ScanExclusion ToExternal(this TelleRen.Persistence.Contracts.Exclusions.Exclusion exclusion) {
      return new ScanExclusion {
        FileName = exclusion.FileName,
        FilePath = exclusion.FilePath
      };
    }
  }
}
