/*
 * Carries no data, so the message type alone is the signal.
 */
namespace TelleRen.Scan.Messages;

public sealed class ShowFirstScanMainMessage
{
}
