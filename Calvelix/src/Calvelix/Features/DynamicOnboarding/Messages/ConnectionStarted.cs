namespace Calvelix.Features.DynamicOnboarding.Messages;

/// <summary>
/// Connection started.
/// </summary>
public record ConnectionStarted;
