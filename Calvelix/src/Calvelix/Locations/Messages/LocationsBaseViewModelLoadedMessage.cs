/*
 * Record message with no data, so any two instances compare equal.
 */
namespace Calvelix.Locations.Messages;

public record LocationsBaseViewModelLoadedMessage;
