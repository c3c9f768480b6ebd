/*
 * Persisted webcam protection settings: whether to start it at startup, the time it was last
 * installed, which may be null, and whether the feature is disabled.
 */
using System;

namespace Calvelix.AntivirusService.Contracts.Models.Persistence
{
    public class PrivacySettings
    {
        public int Id { get; set; }
        public bool ShouldStartWebcamProtectionOnStartup { get; set; }
        public DateTime? LastWebcamProtectionInstallTime { get; set; }
        public bool IsWebcamProtectionFeatureDisabled { get; set; }
    }
}
