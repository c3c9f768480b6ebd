/*
 * Reasons an antivirus operation can fail; None comes first and is the default value.
 */
namespace Calvelix.Domain.Antivirus;

public enum FailureReason
{
    None,
    Unknown,
    AcsNotSupported,
    OutOfDiskSpace,
    AdminRightsRejected,
    LicenseDownloadError
}
