/*
 * Payload-free message record; receivers act on its type alone.
 */
namespace Calvelix.Common.Routing.Messages;

public record GoToPreviousRouter;
