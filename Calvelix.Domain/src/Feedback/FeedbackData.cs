namespace Calvelix.Domain.Feedback;

/// <summary>
/// What the user submitted when rating a connection.
/// </summary>
public class FeedbackData
{
    public bool Like { get; init; }
    public string? Feedback { get; init; }
    public string? Tag { get; init; }
}
