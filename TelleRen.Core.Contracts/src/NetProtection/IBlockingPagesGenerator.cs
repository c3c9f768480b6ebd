/*
 * Asynchronously produces blocking page content as a string for three cases: detected files,
 * category detections and blacklisted sites.
 */
namespace TelleRen.Core.Contracts.NetProtection
{
    public interface IBlockingPagesGenerator
    {
        Task<string> GenerateFileDetectedBlockingPage();
        Task<string> GenerateAucCategoryDetectionBlockingPage();
        Task<string> GenerateBlacklistedBlockingPage();
    }
}
