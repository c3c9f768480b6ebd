/*
 * Analytics event name sent when no handler matches a deep link.
 */
namespace Calvelix.Common.DeepLinks.Analytics;

public static class AnalyticEventNames
{
    public const string NoDeepLinkHandler = "Common_DeepLinks_NoDeepLinkHandlerFound";
}
