/*
 * Resolves hostnames over DNS-over-HTTPS by sending a GET through the injected HttpClient and
 * turning the JSON reply into address strings. Resolve calls ResolveMany and keeps only the first
 * result. Successful answers can be kept in an in-memory list that lasts until ClearCache replaces
 * it, and a cache hit skips the request entirely. Failures are not thrown to the caller: they
 * publish a DnsResolutionError event through the event aggregator, and the caller gets an empty
 * list.
 */
using Caliburn.Micro;
using Calvelix.API.DnsResolving;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Infrastructure.DnsService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NLog;


namespace Calvelix.Infrastructure.DnsService;

public class DohResolver : IDohResolver
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly HttpClient _client;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// Cache entries hold one hostname and address pair each, so one hostname can have several
    /// entries.
    /// </summary>
    private List<CachedDomain> _cachedDomains = new List<CachedDomain>();

    public DohResolver(HttpClient client, IEventAggregator eventAggregator)
    {
        _client = client;
        _eventAggregator = eventAggregator;
    }

    public async Task<string> Resolve(string hostname, CancellationToken cancellationToken, string requestType = "A", bool connectionCloseHeader = false, bool useCache = true)
    {
        var answers = await ResolveMany(hostname, cancellationToken, requestType, connectionCloseHeader, useCache);
        string answer = answers.FirstOrDefault();
        // An empty list makes FirstOrDefault return null, which comes back to the caller as
        // string.Empty.
        return string.IsNullOrEmpty(answer) ? string.Empty : answer;
    }

    public void ClearCache()
    {
        _cachedDomains = new List<CachedDomain>();
    }

    public async Task<List<string>> ResolveMany(string hostname, CancellationToken cancellationToken, string requestType = "A", bool connectionCloseHeader = false, bool useCache = true)
    {
        // Any matching entry counts as a hit, so every cached address for that hostname is
        // returned together and no request is sent.
        if (useCache && _cachedDomains.Any(d => d.IsHostnameEqual(hostname)))
        {
            var cachedDomains = _cachedDomains.Where(d => d.IsHostnameEqual(hostname)).ToList();
            return cachedDomains.Select(d => d.Ip).ToList();
        }

        try
        {
            // The relative URI is the hostname followed by the record type, so "x" with "A" gives
            // "x&type=A", and the client's base address supplies the rest.
            using var request = new HttpRequestMessage(HttpMethod.Get, $"{hostname}&type={requestType}");
            if (connectionCloseHeader)
            {
                // Set on this request only, so the shared client's later requests keep reusing
                // connections.
                request.Headers.ConnectionClose = true;
            }

            var response = await _client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken);
            response.EnsureSuccessStatusCode();

            var result = await response.Content.ReadAsStringAsync(cancellationToken);

            var dohAnswer = result.DeserializeObject<DohDnsAnswer>();

            var answers = GetAnswers(dohAnswer, requestType);
            var ipList = answers?.Select(a => a.Data).ToList();
            // Only fresh answers are added, so a later call with useCache true reuses them instead
            // of querying again.
            if (useCache)
            {
                _cachedDomains.AddRange(ipList.Select(ip => new CachedDomain(hostname, ip)));
            }

            return ipList ?? new List<string>();
        }
        catch (HttpRequestException ex)
        {
            // An HTTP failure whose inner SocketException has the AccessDenied code is reported as
            // AccessDenied, and every other HTTP failure as Exception; only the general catch
            // below writes to the log.
            DnsError dnsError = DnsError.Exception;
            if (IsAccessDeniedException(ex))
            {
                dnsError = DnsError.AccessDenied;
            }

            await SendDnsResolutionErrorEvent(dnsError, hostname);
        }
        catch (Exception ex)
        {
            // Any other failure, including cancellation through the token, is logged and reported
            // as a generic Exception.
            _logger.Error(ex, $"DohResolver error while resolving host {hostname}");
            await SendDnsResolutionErrorEvent(DnsError.Exception, hostname);
        }

        return new List<string>();
    }

    private async Task SendDnsResolutionErrorEvent(DnsError error, string hostname)
    {
        // The event names the resolver "doh" and carries the host of the client's base address, or
        // null when no base address is set.
        await _eventAggregator.PublishOnUIThreadAsync(
            new DnsResolutionError(error, hostname, "doh", _client?.BaseAddress?.Host));
    }

    private static bool IsAccessDeniedException(HttpRequestException ex)
    {
        return ex.InnerException is SocketException { SocketErrorCode: SocketError.AccessDenied } ;
    }

    private static Answer[] GetAnswers(DohDnsAnswer data, string requestType)
    {
        var allAnswers = data?.Answers?.ToArray();
        // For A queries only records of DNS type 1 are kept, and any other request type returns
        // every record unfiltered; a null reply or missing Answer list yields null.
        return requestType switch
        {
            "A" => allAnswers?.Where(r => r.Type == 1).ToArray(),
            _ => allAnswers
        };
    }
}
