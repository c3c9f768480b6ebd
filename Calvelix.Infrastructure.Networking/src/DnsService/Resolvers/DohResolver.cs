using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Models;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Notifiers;

namespace Calvelix.Infrastructure.Networking.DnsService.Resolvers;

/// <summary>
/// DNS over HTTPS (RFC 8484): the query goes in wire format as the dns parameter of a GET to the
/// client's base address, and the answer comes back as application/dns-message. A failed lookup
/// is reported to the notifier and gives an empty list, so that the caller can try plain DNS.
/// </summary>
public class DohResolver : IDohResolver
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private static readonly Dictionary<string, ushort> _recordTypes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["A"] = DnsRecordType.A,
        ["CNAME"] = DnsRecordType.CName,
        ["TXT"] = DnsRecordType.Txt
    };

    private readonly HttpClient _client;
    private readonly IDnsResolutionNotifier _notifier;
    /// <summary>
    /// Entries are only added; nothing in this class removes them.
    /// </summary>
    private List<CachedDomain> _cachedDomains = new();

    public DohResolver(HttpClient client, IDnsResolutionNotifier notifier)
    {
        _client = client;
        _notifier = notifier;
    }

    public async Task<string> Resolve(string hostname, CancellationToken cancellationToken, string requestType = "A",
        bool connectionCloseHeader = false, bool useCache = true)
    {
        var answers = await ResolveMany(hostname, cancellationToken, requestType, connectionCloseHeader, useCache);

        // Empty string when the lookup failed or found nothing.
        return answers.FirstOrDefault() ?? string.Empty;
    }

    public async Task<List<string>> ResolveMany(string hostname, CancellationToken cancellationToken, string requestType = "A",
        bool connectionCloseHeader = false, bool useCache = true)
    {
        // The cache is read but ignored when useCache is false, and a false value also skips
        // storing below.
        var cached = _cachedDomains.Where(d => d.IsHostnameEqual(hostname)).Select(d => d.Ip).ToList();
        if (useCache && cached.Count > 0)
        {
            return cached;
        }

        await _notifier.OnBeforeDnsResolve();

        try
        {
            // Matching ignores case, so "a" works. An unknown type throws KeyNotFoundException,
            // which the catch turns into DnsError.Unknown and an empty list.
            var recordType = _recordTypes[requestType];
            // Base64url without padding, as the dns parameter needs. A 29-byte query gives 40
            // characters with one '=', so 39 are sent.
            var query = Convert.ToBase64String(CreateQuery(hostname, recordType))
                .TrimEnd('=').Replace('+', '-').Replace('/', '_');

            // A query-only relative URI keeps the path of the base address, so the DoH path
            // belongs in BaseAddress.
            using var request = new HttpRequestMessage(HttpMethod.Get, "?dns=" + query);
            if (connectionCloseHeader)
            {
                request.Headers.ConnectionClose = true;
            }

            using var response = await _client.SendAsync(request, cancellationToken);
            // A non-success status throws and is reported as DnsError.Unknown.
            response.EnsureSuccessStatusCode();

            var answers = ReadAnswers(await response.Content.ReadAsByteArrayAsync(cancellationToken), recordType);
            // Empty answers are reported but not cached, so the next call queries again.
            if (answers.Count == 0)
            {
                await NotifyFailure(DnsError.EmptyAnswer, $"No {requestType} records for {hostname}", hostname);
                return answers;
            }

            if (useCache)
            {
                // Replaced rather than changed, so a lookup reading the old list is not disturbed.
                _cachedDomains = _cachedDomains.Concat(answers.Select(a => new CachedDomain(hostname, a))).ToList();
            }

            return answers;
        }
        catch (Exception e)
        {
            _logger.Error(e, $"DoH failed to resolve {hostname}");
            // Cancellation is caught here as well, so a cancelled lookup is reported and returns
            // an empty list instead of throwing.
            var error = e is HttpRequestException { InnerException: SocketException { SocketErrorCode: SocketError.AccessDenied } }
                ? DnsError.AccessDenied
                : DnsError.Unknown;
            await NotifyFailure(error, e.Message, hostname);

            return new List<string>();
        }
    }

    private Task NotifyFailure(DnsError error, string message, string hostname)
    {
        return _notifier.OnDnsResolveFailed(error, message, DnsProtocol.Doh, hostname, _client.BaseAddress?.Host);
    }

    /// <summary>
    /// A query with id 0 (as RFC 8484 asks, for caching) and recursion desired, for one name.
    /// </summary>
    internal static byte[] CreateQuery(string hostname, ushort recordType)
    {
        // Header: id 0, flags 1, 0 (only the recursion-desired bit), one question, no other
        // records.
        var message = new List<byte> { 0, 0, 1, 0, 0, 1, 0, 0, 0, 0, 0, 0 };

        // Without the trim, "example.com." would add an empty label and an extra zero byte before
        // QTYPE. "example.com" becomes 7 example 3 com.
        foreach (var label in hostname.TrimEnd('.').Split('.'))
        {
            var bytes = Encoding.ASCII.GetBytes(label);
            message.Add((byte)bytes.Length);
            message.AddRange(bytes);
        }

        // Root label 0, then QTYPE high byte and low byte, then QCLASS 1 (IN).
        message.AddRange(new byte[] { 0, (byte)(recordType >> 8), (byte)recordType, 0, 1 });

        return message.ToArray();
    }

    /// <summary>
    /// The answers of the given type: A as dotted addresses, CNAME as names, TXT as text.
    /// </summary>
    internal static List<string> ReadAnswers(byte[] message, ushort recordType)
    {
        var span = message.AsSpan();
        // Only the counts are read from the header, so a response with an error code and no
        // answers gives an empty list.
        var questionCount = BinaryPrimitives.ReadUInt16BigEndian(span[4..]);
        var answerCount = BinaryPrimitives.ReadUInt16BigEndian(span[6..]);
        var offset = 12;

        for (var i = 0; i < questionCount; i++)
        {
            // The 4 bytes after each question name are QTYPE and QCLASS.
            offset = SkipName(message, offset) + 4;
        }

        var answers = new List<string>();
        for (var i = 0; i < answerCount; i++)
        {
            offset = SkipName(message, offset);
            // After the name come type (2 bytes), class (2), TTL (4) and data length (2), so data
            // starts 10 bytes on.
            var type = BinaryPrimitives.ReadUInt16BigEndian(span[offset..]);
            var length = BinaryPrimitives.ReadUInt16BigEndian(span[(offset + 8)..]);
            var data = offset + 10;

            // Records of other types are stepped over by their length but not returned.
            if (type == recordType)
            {
                // For TXT only the first character string is read: its length byte, then that many
                // bytes.
                answers.Add(type switch
                {
                    DnsRecordType.A => new IPAddress(span.Slice(data, length)).ToString(),
                    DnsRecordType.CName => ReadName(message, data),
                    _ => Encoding.UTF8.GetString(message, data + 1, message[data])
                });
            }

            offset = data + length;
        }

        return answers;
    }

    /// <summary>
    /// Returns the offset just past the name. For 3 www 0 at offset 12 it returns 17.
    /// </summary>
    private static int SkipName(byte[] message, int offset)
    {
        while (message[offset] != 0)
        {
            // A compression pointer takes two bytes and ends the name.
            if ((message[offset] & 0xC0) == 0xC0)
            {
                return offset + 2;
            }

            offset += message[offset] + 1;
        }

        return offset + 1;
    }

    /// <summary>
    /// Follows compression pointers, so labels may come from anywhere earlier in the message.
    /// </summary>
    private static string ReadName(byte[] message, int offset)
    {
        var labels = new List<string>();

        while (message[offset] != 0)
        {
            if ((message[offset] & 0xC0) == 0xC0)
            {
                // The low 14 bits are an offset from the message start, so 0xC0 0x0C points to
                // offset 12.
                offset = ((message[offset] & 0x3F) << 8) | message[offset + 1];
                continue;
            }

            labels.Add(Encoding.ASCII.GetString(message, offset + 1, message[offset]));
            offset += message[offset] + 1;
        }

        return string.Join(".", labels);
    }
}
