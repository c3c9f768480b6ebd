/*
 * Payload-free message record whose type is the entire request.
 */
namespace Calvelix.Common.Routing.Messages;

public record GoToPreviousScreen;
