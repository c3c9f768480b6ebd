/*
 * Names of the analytics events recorded when process messaging fails to send or subscribe.
 */
namespace Calvelix.Common.ProcessMessaging.Analytics
{
    public class AnalyticEventNames
    {
        public const string FailedToSend = "Common_ProcessMessaging_FailedToSendMessage";
        public const string FailedToSubscribe = "Common_ProcessMessaging_FailedToSubscribe";
    }
}
