namespace TelleRen.Common.Options;

/// <summary>
/// Whether this machine supports webcam protection; AntivirusModule sets it at registration
/// (not supported on Arm64).
/// </summary>
public record WebcamProtectionOptions
{
    public bool IsWebcamProtectionSupported { get; init; }
}
