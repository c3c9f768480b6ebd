namespace Calvelix.API.Clients;

public interface IFeatureFeedbackClient
{
    Task SendPositiveFeatureFeedback(string feature);

    /// <summary>
    /// Negative feedback also carries the chosen option and the user's message.
    /// </summary>
    Task SendNegativeFeatureFeedback(string feature, string feedbackOption, string feedbackMessage);
}
