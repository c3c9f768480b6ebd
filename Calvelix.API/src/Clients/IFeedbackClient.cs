using Calvelix.API.Models;

namespace Calvelix.API.Clients;

public interface IFeedbackClient
{
    Task<List<Feedback>> GetFeedbacks(string language, CancellationToken cancellationToken = default);

    Task PostConnectionRating(
        string clientId,
        ConnectionRatingReport connectionSatisfaction,
        bool useCachedDimensions = false,
        CancellationToken cancellationToken = default);

    Task PostTicket(string email, string comment, CancellationToken cancellationToken = default);

    Task SendFeedback(
        Guid feedbackId,
        string language,
        int satisfaction,
        string answer,
        string clientId,
        bool allowContact,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike SendFeedback, a rejection takes no answer, and satisfaction may be null.
    /// </summary>
    Task RejectFeedback(
        Guid feedbackId,
        string language,
        int? satisfaction,
        string clientId,
        bool allowContact,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Defers the feedback identified by feedbackId instead of answering or rejecting it.
    /// </summary>
    Task PostponeFeedback(Guid feedbackId, CancellationToken cancellationToken = default);
}
