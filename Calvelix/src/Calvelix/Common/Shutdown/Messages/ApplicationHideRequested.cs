/*
 * Declares a hide request as an empty record that carries no data.
 */
namespace Calvelix.Common.Shutdown.Messages;

public record ApplicationHideRequested;
