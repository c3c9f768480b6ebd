using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using DnsClient;
using FluentResults;
using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Exceptions;
using Calvelix.Infrastructure.Networking.DnsService.Models;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Notifiers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Providers;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

/// <summary>
/// Resolves A records over plain DNS through DnsClient, from the lookup client's own servers or
/// from the servers given. A literal IP address comes back as it is; no answer is a DnsException.
/// </summary>
public class DnsClientResolver : IDnsResolver
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Used when a caller passes no timeoutPerTry.
    /// </summary>
    private static readonly TimeSpan _defaultTimeoutPerTry = TimeSpan.FromSeconds(5);

    private readonly ILookupClient _lookupClient;
    private readonly IDnsClientOptionsProvider _optionsProvider;
    private readonly IDnsResolutionNotifier _notifier;

    /// <summary>
    /// Without a notifier, failures are only logged.
    /// </summary>
    public DnsClientResolver(ILookupClient lookupClient, IDnsClientOptionsProvider optionsProvider,
        IDnsResolutionNotifier notifier = null)
    {
        _lookupClient = lookupClient;
        _optionsProvider = optionsProvider;
        _notifier = notifier ?? new EmptyDnsResolutionNotifier();
    }

    public Task<List<string>> ResolveMany(string hostname, bool useCache = true, TimeSpan? timeoutPerTry = null,
        CancellationToken token = default)
    {
        var options = _optionsProvider.GetOptions(useCache, timeoutPerTry ?? _defaultTimeoutPerTry);

        // These are the lookup client's own servers. If it has none, Resolve returns an empty
        // list.
        return Resolve(hostname, _lookupClient.NameServers, options, token);
    }

    public Task<List<string>> ResolveMany(string hostname, IPAddress[] serverAddresses, bool useCache = true,
        TimeSpan? timeoutPerTry = null, CancellationToken token = default)
    {
        var options = _optionsProvider.GetOptions(serverAddresses, useCache, timeoutPerTry ?? _defaultTimeoutPerTry);

        // An empty serverAddresses gives an empty list rather than an exception.
        return Resolve(hostname, serverAddresses.Select(a => new NameServer(a)).ToArray(), options, token);
    }

    public async Task<Result<List<string>>> ResolveFirstSuccessful(string[] hostnamesToResolve, IPAddress[] serverAddresses,
        bool useCache = true, TimeSpan? timeoutPerTry = null, CancellationToken token = default)
    {
        var errors = new List<IError>();

        // Hostnames are tried in order and the first that resolves wins. Only a DnsException moves
        // on to the next hostname; cancellation ends the loop.
        foreach (var hostname in hostnamesToResolve)
        {
            try
            {
                // An empty list from having no servers still counts as success.
                return Result.Ok(await ResolveMany(hostname, serverAddresses, useCache, timeoutPerTry, token));
            }
            catch (DnsException e)
            {
                errors.Add(new ExceptionalError(e));
            }
        }

        // If "a" and "b" both fail, the result holds two errors in that order. An empty array
        // gives the single error below.
        return Result.Fail<List<string>>(errors.DefaultIfEmpty(new Error("No hostnames to resolve")));
    }

    private async Task<List<string>> Resolve(string hostname, IReadOnlyCollection<NameServer> servers,
        DnsQueryOptions options, CancellationToken token)
    {
        // A literal IPv4 or IPv6 address is returned as written, with no query and no notifier
        // call.
        if (IPAddress.TryParse(hostname, out _))
        {
            return new List<string> { hostname };
        }

        // With no server to ask there is no answer, which is not an error of any server.
        if (servers.Count == 0)
        {
            return new List<string>();
        }

        var dnsServer = string.Join(",", servers.Select(s => s.Address));
        await _notifier.OnBeforeDnsResolve();

        // Once the token is cancelled, the exception passes unwrapped, with no log and no failure
        // notification.
        try
        {
            var response = await _lookupClient.QueryServerAsync(servers, new DnsQuestion(hostname, QueryType.A), options, token);
            // Only A records count; CNAME records in the answer are skipped.
            var addresses = response.Answers.ARecords().Select(r => r.Address.ToString()).ToList();

            if (addresses.Count == 0)
            {
                throw new DnsException(DnsError.ZeroResultsResolved, dnsServer, $"No addresses resolved for {hostname}");
            }

            return addresses;
        }
        catch (Exception e) when (!token.IsCancellationRequested)
        {
            // The zero-results DnsException passes unchanged; anything else is wrapped with the
            // server list.
            var dnsException = e as DnsException ?? new DnsException(dnsServer, e);
            _logger.Error(e, $"Failed to resolve {hostname} via {dnsServer}");
            await _notifier.OnDnsResolveFailed(dnsException.Error, dnsException.Message, DnsProtocol.Udp, hostname, dnsServer);

            throw dnsException;
        }
    }
}
