/*
 * Resolves the address of a fixed anycast hostname and caches it. It also reads a public key by
 * running wg.exe against the calvelix0 interface and taking the text inside "[public_key:...]"
 * from its output. Both values are kept in instance fields, and IsAnycastValid is true only once
 * both hold non-empty strings. The address is resolved at most once per instance. The key is
 * re-read on every GetAnycastPublicKey call, but the cache is overwritten only when the pattern
 * matches.
 */
using System.Text.RegularExpressions;
using NLog;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Utilities.SystemProcesses;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Anycast
{
    public partial class WireguardAnycast : IWireguardAnycast
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private const string AnycastEndpoint = "wgs.anycast.example";

        private readonly IHostnameResolver _hostnameResolver;
        private readonly IProcessHelper _processHelper;

        /// <summary>
        /// Null until a resolution succeeds, and never cleared afterwards.
        /// </summary>
        private string? _anycastServerIp;
        private string? _anycastPubKey;

        public WireguardAnycast(IHostnameResolver hostnameResolver, IProcessHelper processHelper)
        {
            _hostnameResolver = hostnameResolver;
            _processHelper = processHelper;
        }

        public bool IsAnycastValid => string.IsNullOrEmpty(_anycastServerIp) == false &&
                                      string.IsNullOrEmpty(_anycastPubKey) == false;

        public async Task<string?> TryGetAnycastServerEndpoint(CancellationToken token = default)
        {
            try
            {
                // Once an address is cached, the resolver is no longer called.
                if (string.IsNullOrEmpty(_anycastServerIp) == false)
                {
                    return _anycastServerIp;
                }

                _anycastServerIp = await _hostnameResolver.ResolveHostname(AnycastEndpoint, true, token);
                return _anycastServerIp;
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Failed to get anycast server ip.");
                // A throwing resolver never assigns the field, so this returns the previous null
                // or empty value.
                return _anycastServerIp;
            }
        }

        public async Task<string> GetAnycastPublicKey()
        {
            var result = "";

            // Output lines are joined with no separator, and the process result is discarded, so
            // only the captured text matters.
            _ = await _processHelper.RunAsync("wg.exe", "calvelix0 listen-port", line => { result += line;});

            return SetAndReturnPubKey(result);
        }

        /// <summary>
        /// On empty or non-matching input this returns empty and leaves any previously cached key
        /// unchanged.
        /// </summary>
        private string SetAndReturnPubKey(string result)
        {
            if (string.IsNullOrEmpty(result))
            {
                _logger.Warn($"Failed to retrieve AnycastKey. Input is empty.");
                return string.Empty;
            }

            var match = GetPublicKeyRegex().Match(result);

            if (match.Success)
            {
                return _anycastPubKey = match.Value;
            }

            _logger.Warn($"Failed to retrieve AnycastKey from input: {result}");

            return string.Empty;
        }

        /// <summary>
        /// The lookarounds exclude the markers, so "[public_key:ABC=]" yields "ABC=". The greedy .+
        /// stops at the last "]" in the joined output.
        /// </summary>
        [GeneratedRegex("(?<=\\[public_key:).+(?=\\])", RegexOptions.IgnoreCase)]
        private static partial Regex GetPublicKeyRegex();
    }
}
