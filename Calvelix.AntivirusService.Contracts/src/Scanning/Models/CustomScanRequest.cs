/*
 * Request body listing paths to scan; Paths stays null until assigned.
 */
namespace Calvelix.AntivirusService.Contracts.Scanning.Models;

public class CustomScanRequest
{
    public string[] Paths { get; set; } = null!;
}
