/*
 * Parameterless record used as a message, so its type alone carries the meaning.
 */
namespace Calvelix.Features.WebContentBlocker.Messages;

public record OpenWebContentBlocker();
