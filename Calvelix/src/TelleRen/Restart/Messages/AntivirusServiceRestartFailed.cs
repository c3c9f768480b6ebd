/*
 * An empty record type: with no properties, any two instances compare equal.
 */
namespace TelleRen.Restart.Messages;

public record AntivirusServiceRestartFailed;
