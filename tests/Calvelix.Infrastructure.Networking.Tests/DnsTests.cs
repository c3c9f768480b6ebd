using System.Net;
using System.Net.Http;
using Calvelix.Infrastructure.Networking.DnsService.Exceptions;
using Calvelix.Infrastructure.Networking.DnsService.Extensions;
using Calvelix.Infrastructure.Networking.DnsService.Models;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using Calvelix.Infrastructure.Networking.DnsService.Providers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Notifiers;
using FluentResults;
using Xunit;

namespace Calvelix.Infrastructure.Networking.Tests;

public class DnsTests
{
    /// <summary>
    /// A retry count of 2 means up to three plain DNS attempts, as the retry test checks.
    /// </summary>
    private static readonly DnsResolveOptions _options = new()
    {
        ResolveRetryCount = 2,
        DnsResolveTimeoutPerTry = TimeSpan.FromSeconds(1),
        DohResolveTimeout = TimeSpan.FromSeconds(1),
        DnsCacheExpirationMin = TimeSpan.Zero,
        DnsCacheExpirationMax = TimeSpan.FromMinutes(1),
        CachedOptionsExpiration = TimeSpan.FromMinutes(1),
        DnsServers = ["127.0.0.1"]
    };

    [Fact]
    public async Task Hostname_resolver_takes_doh_answers_and_falls_back_to_plain_dns_when_doh_has_none()
    {
        // Both resolvers share this fake, so its count shows plain DNS is asked only once, by the
        // resolver whose DoH answer is empty.
        var dns = new FakeDnsResolver(["10.0.0.2"]);

        var fromDoh = await new HostnameResolver(dns, new FakeDohResolver(["10.0.0.1"]), new FixedOptions()).ResolveHostnames("api.test");
        var fromDns = await new HostnameResolver(dns, new FakeDohResolver([]), new FixedOptions()).ResolveHostnames("api.test");

        Assert.Equal(["10.0.0.1"], fromDoh);
        Assert.Equal(["10.0.0.2"], fromDns);
        Assert.Equal(1, dns.Calls);
    }

    [Fact]
    public async Task Hostname_resolver_retries_failures_and_then_gives_an_empty_answer()
    {
        // A null answer makes every plain lookup throw.
        var dns = new FakeDnsResolver(null);

        var address = await new HostnameResolver(dns, new FakeDohResolver([]), new FixedOptions()).ResolveHostname("api.test");

        Assert.Equal(string.Empty, address);
        // One first try plus two retries gives three calls.
        Assert.Equal(1 + _options.ResolveRetryCount, dns.Calls);
    }

    [Fact]
    public async Task Doh_resolver_reads_the_a_records_of_the_wire_answer_and_caches_them()
    {
        var handler = new DohHandler();
        var notifier = new RecordingNotifier();
        // The notifier keeps failures so the failed DoH lookup can be checked.
        var resolver = new DohResolver(new HttpClient(handler) { BaseAddress = new Uri("https://doh.test/dns-query") }, notifier);

        var first = await resolver.ResolveMany("www.example.test", CancellationToken.None);
        // The repeated name is served from the cache, so only two requests reach the handler: the
        // first name and the failed one.
        var second = await resolver.ResolveMany("www.example.test", CancellationToken.None);
        // From here on the handler answers 503.
        handler.Fail = true;
        var failed = await resolver.ResolveMany("other.example.test", CancellationToken.None);

        Assert.Equal(["192.0.2.7", "192.0.2.8"], first);
        Assert.Equal(first, second);
        Assert.Equal(2, handler.Requests);
        Assert.Empty(failed);
        Assert.Equal([(DnsProtocol.Doh, "other.example.test")], notifier.Failures);
    }

    [Fact]
    public async Task Anycast_resolver_leaves_out_the_excluded_address_and_fails_when_nothing_is_left()
    {
        // Resolve takes the address to leave out first, then the hostname.
        var resolver = new ResolverViaAnycast(new FakeDnsResolver(["10.0.0.1", "10.0.0.2"]));

        Assert.Equal("10.0.0.2", await resolver.Resolve("10.0.0.1", "api.test", CancellationToken.None));

        // With the only answer left out nothing remains, which surfaces as ZeroResultsResolved.
        var error = await Assert.ThrowsAsync<DnsException>(
            () => new ResolverViaAnycast(new FakeDnsResolver(["10.0.0.1"])).Resolve("10.0.0.1", "api.test", CancellationToken.None));
        Assert.Equal(DnsError.ZeroResultsResolved, error.Error);
    }

    [Fact]
    public void Only_a_three_label_foreign_name_is_masked_for_logs()
    {
        // Names under the app's own domain, addresses and two-label names pass unmasked; blank
        // input becomes empty.
        Assert.Equal("api.calvelix.com", "api.calvelix.com".TruncateIfSensitive());
        Assert.Equal("192.0.2.1", "192.0.2.1".TruncateIfSensitive());
        Assert.Equal("example.com", "example.com".TruncateIfSensitive());
        Assert.Equal(string.Empty, " ".TruncateIfSensitive());

        // A three-label foreign name keeps its first label, the start of the second and the last
        // label, and hides the rest.
        var masked = "api.example.com".TruncateIfSensitive();
        Assert.StartsWith("api.ex", masked);
        Assert.EndsWith(".com", masked);
        Assert.DoesNotContain("example", masked);
    }

    private class FixedOptions : IDnsResolveOptionsProvider
    {
        /// <summary>
        /// Always hands out the shared options; there is no cache to clear.
        /// </summary>
        public Task<DnsResolveOptions> GetOptions() => Task.FromResult(_options);

        public void ClearOptionsCache()
        {
        }
    }

    /// <summary>
    /// Answers every lookup with the given addresses, or throws when they are null.
    /// </summary>
    private class FakeDnsResolver(List<string> answer) : IDnsResolver
    {
        /// <summary>
        /// Counts every lookup, including ones that throw.
        /// </summary>
        public int Calls { get; private set; }

        public Task<List<string>> ResolveMany(string hostname, bool useCache = true, TimeSpan? timeoutPerTry = null, CancellationToken token = default) =>
            Answer(hostname);

        public Task<List<string>> ResolveMany(string hostname, IPAddress[] serverAddresses, bool useCache = true, TimeSpan? timeoutPerTry = null, CancellationToken token = default) =>
            Answer(hostname);

        public Task<Result<List<string>>> ResolveFirstSuccessful(string[] hostnamesToResolve, IPAddress[] serverAddresses, bool useCache = true, TimeSpan? timeoutPerTry = null, CancellationToken token = default) =>
            throw new NotSupportedException();

        private Task<List<string>> Answer(string hostname)
        {
            Calls++;
            // A copy is returned each time, so callers cannot change the configured answer.
            return answer == null
                ? throw new DnsException(DnsError.ZeroResultsResolved, "127.0.0.1", "no answer for " + hostname)
                : Task.FromResult(answer.ToList());
        }
    }

    private class FakeDohResolver(List<string> answer) : IDohResolver
    {
        public Task<string> Resolve(string hostname, CancellationToken cancellationToken, string requestType = "A", bool connectionCloseHeader = false, bool useCache = true) =>
            Task.FromResult(answer.FirstOrDefault() ?? string.Empty);

        public Task<List<string>> ResolveMany(string hostname, CancellationToken cancellationToken, string requestType = "A", bool connectionCloseHeader = false, bool useCache = true) =>
            Task.FromResult(answer.ToList());
    }

    private class RecordingNotifier : IDnsResolutionNotifier
    {
        public List<(DnsProtocol, string)> Failures { get; } = [];

        public Task OnBeforeDnsResolve() => Task.CompletedTask;

        public Task OnDnsResolveFailed(DnsError error, string errorMessage, DnsProtocol protocol, string hostname, string dnsServer)
        {
            Failures.Add((protocol, hostname));
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// A DoH server: answers the wire-format query with a CNAME and two A records, the names
    /// compressed as a real server does.
    /// </summary>
    private class DohHandler : HttpMessageHandler
    {
        public bool Fail { get; set; }

        public int Requests { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Failed requests are counted too.
            Requests++;
            if (Fail)
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.ServiceUnavailable));
            }

            // The query arrives base64url-encoded in the dns parameter; '-' and '_' are mapped
            // back to '+' and '/' for Convert.
            var parameter = request.RequestUri!.Query.Substring("?dns=".Length).Replace('-', '+').Replace('_', '/');
            // Padding is restored to a multiple of four: a 22-character parameter gets two '=', a
            // length already divisible by four gets none.
            var query = Convert.FromBase64String(parameter.PadRight(parameter.Length + (4 - parameter.Length % 4) % 4, '='));

            // The answer starts as a copy of the query, so the name pointers below land in the
            // echoed question.
            var answer = new List<byte>(query);
            answer[2] = 0x81;
            answer[3] = 0x80;
            answer[7] = 3;
            // CNAME www.example.test -> example.test (a pointer into the question's name).
            answer.AddRange([0xC0, 12, 0, 5, 0, 1, 0, 0, 0, 60, 0, 2, 0xC0, 16]);
            answer.AddRange([0xC0, 16, 0, 1, 0, 1, 0, 0, 0, 60, 0, 4, 192, 0, 2, 7]);
            answer.AddRange([0xC0, 16, 0, 1, 0, 1, 0, 0, 0, 60, 0, 4, 192, 0, 2, 8]);

            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(answer.ToArray()) });
        }
    }
}
