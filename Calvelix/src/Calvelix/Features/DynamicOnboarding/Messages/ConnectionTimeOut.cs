namespace Calvelix.Features.DynamicOnboarding.Messages;

/// <summary>
/// Connection timed out.
/// </summary>
public record ConnectionTimeOut;
