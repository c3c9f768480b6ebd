/*
 * HomeViewModel publishes this message without data once a network reset has finished.
 */
namespace BrivaRia.Home.Messages;

public sealed class ShowNetworkResetRestartRecommendedMessage()
{
}
