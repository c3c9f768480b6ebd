/*
 * An empty message; ScanViewModel reacts to it by leaving the custom scan screen.
 */
namespace TelleRen.Scan.Messages;

public class CancelCustomScanMessage
{
}
