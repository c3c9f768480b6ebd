/*
 * Supplies the endpoint and the public key of the anycast server and caches both in fields. The
 * endpoint comes from resolving a fixed address name, either through the DoH resolver with
 * NOODLE_DOMAIN when the app state asks for it, or through the plain DNS resolver. The public key
 * is collected from the output of a command run through the process helper. IsAnycastValid becomes
 * true only after both cached values are non-empty, so it stays false until both fetch methods
 * have succeeded.
 */
using Calvelix.API.DnsResolving;
using Calvelix.Utilities.SystemProcesses;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Resiliency;
using static Calvelix.API.DnsResolving.DnsManipulatingResolver;

namespace Calvelix.Infrastructure.Wireguard
{
    public class WireguardAnycast
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IDnsResolver dnsResolver;
        private readonly IDohResolver dohResolver;
        private readonly IProcessHelper processHelper;
        private readonly AppState appState;

        private string anycastServerEndpoint;
        private string anycastPublicKey;

        public WireguardAnycast(
            IDnsResolver dnsResolver,
            IProcessHelper processHelper,
            IDohResolver dohResolver,
            AppState appState)
        {
            this.dnsResolver = dnsResolver;
            this.processHelper = processHelper;
            this.dohResolver = dohResolver;
            this.appState = appState;
        }

        public bool IsAnycastValid => !string.IsNullOrEmpty(anycastServerEndpoint) &&
                                     !string.IsNullOrEmpty(anycastPublicKey);

        public async Task<string> TryGetAnycastServerEndpoint()
        {
            // Only a non-empty result short-circuits, so a null or empty resolve result leaves the
            // field unusable and the next call resolves again.
            if (!string.IsNullOrEmpty(anycastServerEndpoint))
            {
                return anycastServerEndpoint;
            }

            try
            {
                anycastServerEndpoint = appState.UseNoodleDomain
                    ? await dohResolver
                        .Resolve(
                            ConfigsConsts.ANYCAST_ENDPOINT_ADDRESS,
                            CancellationToken.None,
                            DnsManipulatingResolver.NOODLE_DOMAIN)
                    : await dnsResolver.Resolve(ConfigsConsts.ANYCAST_ENDPOINT_ADDRESS, CancellationToken.None);

                return anycastServerEndpoint;
            }
            catch (Exception ex)
            {
                // The field is returned as it stands, which here is null or empty because a cached
                // value would have returned earlier, so callers get that value instead of an
                // exception.
                Logger.Error(ex, "Error while getting anycast server endpoint");
                return anycastServerEndpoint;
            }
        }

        public async Task<string> GetAnycastPublicKey()
        {
            var anycastServerPublicKey = "";

            // Output arrives through the callback, possibly in several pieces, which are
            // concatenated in arrival order.
            await processHelper.ExecuteCommand(WgConsts.WgExectubale, $" {WgConsts.ParameterShowPubickey} {WgConsts.InterfaceNameAnycast}",
                  (command) => anycastServerPublicKey += command);
            // Only line feeds are removed, so output "abc\n" becomes "abc"; the result is stored
            // even when empty and is refetched on every call instead of being read from the cache.
            anycastPublicKey = anycastServerPublicKey.Replace("\n", string.Empty);

            return anycastPublicKey;
        }

        private string ParsePublicKeyFromString(string data)
        {
            return anycastPublicKey = Regex.Match(data, @"(?<=PublicKey=).*").Value;
        }
    }
}
