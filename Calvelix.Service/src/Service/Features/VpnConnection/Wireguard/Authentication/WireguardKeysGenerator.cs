/*
 * Creates a new WireGuard key pair through KeyPairGenerator and wraps it in a Keypair. If the pair
 * fails IsValid, only the key lengths are written to the log and to an analytics event, never the
 * key text. The invalid pair is still returned, so the caller decides how to react; WireguardKeys,
 * for example, throws a VpnConnectionException.
 */
using System.Globalization;
using NLog;
using Calvelix.ServiceContracts.VPN.Wireguard;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Authentication
{
    public class WireguardKeysGenerator : IWireguardKeysGenerator
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IAnalyticsLogger _analyticsLogger;

        public WireguardKeysGenerator(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
        }

        public Keypair GenerateKeyPair()
        {
            _logger.Info("Generating WireGuard keys.");

            var (privateKey, publicKey) = KeyPairGenerator.GenerateWireguardKeys();

            var keypair = new Keypair
            {
                Public = publicKey,
                Private = privateKey
            };

            if (keypair.IsValid() == false)
            {
                // The null-conditional lengths print empty when a key is null.
                _logger.Error($"Failed to generate new WG public key (length:{keypair.Public?.Length}) " +
                              $"or private key (length:{keypair.Private?.Length})");

                _analyticsLogger.Event("Vpn_Wireguard_FailedToGenerateWireguardKeys",
                    new PropertyDictionary
                    {
                        { "PublicKeyLength", publicKey.Length.ToString(CultureInfo.InvariantCulture) },
                        { "PrivateKeyLength", privateKey.Length.ToString(CultureInfo.InvariantCulture) }
                    });
            }

            return keypair;
        }
    }
}
