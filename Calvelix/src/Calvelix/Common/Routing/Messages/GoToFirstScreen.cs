/*
 * Payload-free message record whose type alone signals the request to whoever receives it.
 */
namespace Calvelix.Common.Routing.Messages;

public record GoToFirstScreen;
