namespace Calvelix.Anonymous.Authentication.Messages;

/// <summary>
/// Go back to the start screen to log in.
/// </summary>
public record ShowLoginMessage;
