/*
 * Payload-free message record; its type alone identifies the request.
 */
namespace Calvelix.Common.Routing.Messages;

public record CloseAllScreens;
