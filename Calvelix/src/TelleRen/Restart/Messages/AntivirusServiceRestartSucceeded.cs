/*
 * An empty record; value equality makes every instance equal to every other.
 */
namespace TelleRen.Restart.Messages;

public record AntivirusServiceRestartSucceeded;
