/*
 * Resolves a hostname to addresses by trying DNS-over-HTTPS first and plain DNS second, inside a
 * retry policy that falls back to an empty list. ResolveHostnames does the lookup and
 * ResolveHostname picks one random entry from its result. Options are fetched once per call, so
 * the DoH timeout, the DNS per-try timeout and the retry count stay fixed across all attempts.
 */
using Polly;
using Calvelix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using Calvelix.Infrastructure.Networking.DnsService.Providers;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

public class HostnameResolver : IHostnameResolver
{
    private readonly IDnsResolver _dnsResolver;
    private readonly IDohResolver _dohResolver;
    private readonly IDnsResolveOptionsProvider _optionsProvider;

    public HostnameResolver(IDnsResolver dnsResolver, IDohResolver dohResolver,
        IDnsResolveOptionsProvider optionsProvider)
    {
        _dnsResolver = dnsResolver;
        _dohResolver = dohResolver;
        _optionsProvider = optionsProvider;
    }

    /// <summary>
    /// Returns an empty string for a null or empty list or a null or empty entry. Otherwise, with 3
    /// results, Next(3) yields an index from 0 to 2.
    /// </summary>
    public async Task<string> ResolveHostname(string hostname, bool useCache = true,
        CancellationToken token = default)
    {
        var resolvedHostnames = await ResolveHostnames(hostname, useCache, token);

        if (resolvedHostnames == null || resolvedHostnames.Count == 0) { return string.Empty; }

        var rand = new Random();
        var randIndex = rand.Next(resolvedHostnames.Count);
        var randHostname = resolvedHostnames[randIndex];

        return string.IsNullOrEmpty(randHostname) ? string.Empty : randHostname;
    }

    public async Task<List<string>> ResolveHostnames(string hostname, bool useCache = true,
        CancellationToken token = default)
    {
        var options = await _optionsProvider.GetOptions();

        // With ResolveRetryCount 2, up to 3 attempts run. Any exception, including cancellation
        // from the caller's token, triggers a retry.
        return await CreatePolicyForDnsResolving(options).ExecuteAsync(async () =>
        {
            // The linked source lets the DoH timeout cancel only the DoH call. The plain DNS call
            // below still uses the caller's token.
            var dohCancellationSource =
                CancellationTokenSource.CreateLinkedTokenSource(token);
            try
            {
                dohCancellationSource.CancelAfter(options.DohResolveTimeout);
                var dohResult = await _dohResolver.ResolveMany(hostname, dohCancellationSource.Token, "A", false, useCache);
                // Plain DNS runs only when DoH returns null or nothing. If DoH throws, that
                // attempt ends and the retry policy takes over.
                if (dohResult != null && dohResult.Any())
                {
                    return dohResult;
                }
                return await _dnsResolver.ResolveMany(
                    hostname,
                    useCache,
                    options.DnsResolveTimeoutPerTry,
                    token);
            }
            finally
            {
                dohCancellationSource.Dispose();
            }
        });
    }

    private static IAsyncPolicy<List<string>> CreatePolicyForDnsResolving(DnsResolveOptions options)
    {
        return Policy
            .Handle<Exception>(ex => ex != null)
            .RetryAsync(options.ResolveRetryCount,
                onRetry: (ex, retryCount) =>
                {
                    // retryCount is 1 on the first failure.
                    _logger.Error(ex, $"Failed to resolve IP for {retryCount} time.");
                })
            .WithFallbackAsync(new List<string>());
    }

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
}
