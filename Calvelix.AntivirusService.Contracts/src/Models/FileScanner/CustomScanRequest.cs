/*
 * Request body listing the paths a custom scan should cover.
 */
namespace Calvelix.AntivirusService.Contracts.Models.FileScanner
{
    public class CustomScanRequest
    {
        public string[] Paths { get; set; }
    }
}
