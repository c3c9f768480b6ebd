/*
 * Maps a deep link key to a registered IDeepLink and runs it, returning a FluentResults success or
 * failure. The constructor indexes the handlers by Key once, and Run checks the key, looks it up,
 * and records an analytics event whenever no handler matches.
 */
using FluentResults;
using NLog;
using Calvelix.Common.DeepLinks.Links;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Common.DeepLinks.Runners;

public class DeepLinkRunner : IDeepLinkRunner
{
    private readonly Dictionary<string, IDeepLink> _deepLinks;
    private readonly IAnalyticsLogger _analyticsLogger;

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    public DeepLinkRunner(IEnumerable<IDeepLink> deepLinks, IAnalyticsLogger analyticsLogger)
    {
        // Keys must be distinct, because ToDictionary throws ArgumentException on a repeated Key
        // and construction then fails.
        _deepLinks = deepLinks.ToDictionary(deepLink => deepLink.Key, deepLink => deepLink);
        _analyticsLogger = analyticsLogger;
    }

    public async Task<Result> Run(string? deepLinkValue)
    {
        // CanRun is checked first so a null key never reaches TryGetValue, which throws on null;
        // blank and unknown keys both take the failure path.
        if (!CanRun(deepLinkValue) || !_deepLinks.TryGetValue(deepLinkValue, out IDeepLink deepLink))
        {
            LogNoDeepLinkHandlerFound(deepLinkValue);
            return Result.Fail($"No deep link action found for key: {deepLinkValue}");
        }
        
        _logger.Info($"Running deep link action for key: {deepLinkValue}");
        await deepLink.Execute();
        return Result.Ok();
    }

    private void LogNoDeepLinkHandlerFound(string? deepLinkValue)
    {
        _analyticsLogger.Event("Common_DeepLinks_NoDeepLinkHandlerFound", new PropertyDictionary
        {
            {"deepLinkValue", deepLinkValue}
        });
    }

    private static bool CanRun(string deepLinkValue)
    {
        return !string.IsNullOrWhiteSpace(deepLinkValue);
    }
}
