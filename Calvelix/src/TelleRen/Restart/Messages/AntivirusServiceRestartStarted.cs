/*
 * A record with no members, so its type is its only content.
 */
namespace TelleRen.Restart.Messages;

public record AntivirusServiceRestartStarted;
