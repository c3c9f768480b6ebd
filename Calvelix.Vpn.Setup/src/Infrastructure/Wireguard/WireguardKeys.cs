/*
 * Checks whether the WireGuard public key stored in settings is known to the API, and if it is
 * not, asks the API to generate a new key pair. CheckKeys calls ValidateKeyPair and calls
 * GenerateNewKeyPair only when that returns false. GenerateNewKeyPair disconnects the tunnel
 * before it checks the key again. Each API call gets its own 15-second timeout and does not use
 * the caller's token. API exceptions are logged and swallowed; other exceptions reach the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.Logging;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using NLog;

namespace Calvelix.Infrastructure.Wireguard
{
    public class WireguardKeys
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly SettingsStorage settings;
        private readonly IWireguardConnection wireguardConnection;

        public WireguardKeys(SettingsStorage settings, IWireguardConnection wireguardConnection)
        {
            this.settings = settings;
            this.wireguardConnection = wireguardConnection;
        }

        public async Task CheckKeys(bool tryAgainOnApiFail, IWireguardClient client, CancellationToken token)
        {
            // False means the key is missing, is not stored in the API, or the API call failed,
            // and each of these leads to regeneration.
            bool isValid = await ValidateKeyPair(client);
            if (!isValid)
            {
                await GenerateNewKeyPair(tryAgainOnApiFail, client, token);
            }
        }

        public async Task GenerateNewKeyPair(bool tryAgainOnApiFail, IWireguardClient client, CancellationToken token)
        {
            // The disconnect runs even when the method returns early below, so a missing key still
            // leaves the tunnel disconnected.
            await DisconnectWireguard();

            try
            {
                var keyPair = await settings.GetWireguardKeyPair();
                if (string.IsNullOrEmpty(keyPair.PublicKey))
                {
                    //first time client tries to connect
                    Logger.Info("Public key not found in settings.");
                    return;
                }

                // A source with a fixed delay cancels the API calls after 15 seconds, whatever the
                // caller's token does; the finally block disposes it.
                var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(15));

                try
                {
                    // The key is validated again here, so a new pair is requested only when the
                    // API still reports the key as not stored.
                    var isStored = await client.ValidatePublicKey(keyPair.PublicKey, cancellationTokenSource.Token);
                    if (!isStored)
                    {
                        SurfLogs.Local.Info("leak fix: key not stored in api; generating new key pair");
                        await client.GenerateNewKeyPair(cancellationTokenSource.Token);
                    }
                }
                finally
                {
                    cancellationTokenSource.Dispose();
                }
            }
            catch (Exception ex) when (ExceptionHelper.IsApiException(ex))
            {
                if (tryAgainOnApiFail)
                {
                    Logger.Error(ex, "Failed to validate stored key pair. Trying to send a new one");
                    // The recursive call passes false, so it retries once; a second API failure is
                    // only logged. The retry also disconnects again.
                    await GenerateNewKeyPair(false, client, token);
                }
                else
                {
                    Logger.Error(ex, "Failed to validate stored key pair. (API error). Not trying to send a new one");
                }
            }
        }

        public async Task<bool> ValidateKeyPair(IWireguardClient client)
        {
            try
            {
                var keyPair = await settings.GetWireguardKeyPair();

                if (string.IsNullOrEmpty(keyPair.PublicKey))
                {
                    Logger.Info("Public key not found in settings.");
                    return false;
                }

                var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(15));

                try
                {
                    var isStored = await client.ValidatePublicKey(keyPair.PublicKey, cancellationTokenSource.Token);

                    return isStored;
                }
                finally
                {
                    cancellationTokenSource.Dispose();
                }
            }
            catch (Exception ex) when (ExceptionHelper.IsApiException(ex))
            {
                Logger.Error(ex, "Check public key api failed");
                // An API failure is reported as an invalid key, so CheckKeys goes on to
                // regenerate.
                return false;
            }
        }

        private async Task DisconnectWireguard()
        {
            try
            {
                await wireguardConnection.Disconnect();
            }
            catch(Calvelix.Domain.Errors.DomainException ex) 
            {
                Logger.Error(ex, "Failed to disconnect");
            }
        }
    }
}
