using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Calvelix.Infrastructure.Communication.Exceptions;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication;
using Calvelix.Infrastructure.Communication.NamedPipes.Authentication.Exceptions;
using Calvelix.Infrastructure.Communication.NamedPipes.Options;
using Calvelix.Infrastructure.Communication.SignalR.EventArguments;
using Calvelix.Infrastructure.Communication.SignalR.Models;
using Calvelix.Infrastructure.Communication.SignalR.Options;
using Calvelix.Utilities.Security.InterprocessSecurity;

namespace Calvelix.Infrastructure.Communication.SignalR.Connections
{
    /// <summary>
    /// Wraps an encrypted SignalR connection to the local service. It authenticates before every
    /// start and again when the service answers 401.
    /// </summary>
    public class ServiceHubConnection : IServiceHubConnection
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        
        private readonly NamedPipeAuthenticationOptions _authenticationOptions;
        private readonly IClientConnectionAuthenticator _clientConnectionAuthenticator;
        private readonly EncryptedHubConnection _hubConnection;
        
        private Action<ConnectionChangedArgs> _connectionChanged;
        public event Action<ConnectionChangedArgs> ConnectionChanged
        {
            // Lock-free subscribe. If another thread swapped the list between the read and the
            // CompareExchange, the loop retries with the newer list, so no handler is lost.
            add
            {
                var afterInvocationList = _connectionChanged;
                
                Action<ConnectionChangedArgs> historyInvocationList;
                Action<ConnectionChangedArgs> newInvocationList;
                do
                {
                    historyInvocationList = afterInvocationList;
                    newInvocationList = (Action<ConnectionChangedArgs>)Delegate.Combine(historyInvocationList, value);
                } while ((afterInvocationList = Interlocked.CompareExchange(ref _connectionChanged, newInvocationList, historyInvocationList)) != historyInvocationList);
            }

            // Same retry loop as add, applied to removal.
            remove
            {
                var afterInvocationList = _connectionChanged;
                
                Action<ConnectionChangedArgs> historyInvocationList;
                Action<ConnectionChangedArgs> newInvocationList;
                do
                {
                    historyInvocationList = afterInvocationList;
                    newInvocationList = (Action<ConnectionChangedArgs>)Delegate.Remove(historyInvocationList, value);
                } while ((afterInvocationList = Interlocked.CompareExchange(ref _connectionChanged, newInvocationList, historyInvocationList)) != historyInvocationList);
            }
        }

        public bool IsConnected => _hubConnection.State == ConnectionState.Connected;

        public ServiceHubConnection(
            ConnectionOptions options,
            NamedPipeAuthenticationOptions authenticationOptions,
            IClientConnectionAuthenticator clientConnectionAuthenticator)
        {
            _authenticationOptions = authenticationOptions;
            _clientConnectionAuthenticator = clientConnectionAuthenticator;
            
            _hubConnection = new EncryptedHubConnection(options.ConnectionUrl);
            _hubConnection.Error += OnError;
            _hubConnection.Closed += OnClosed;
            _hubConnection.StateChanged += OnStateChanged;
        }

        public void Start()
        {
            // Every failure surfaces as ConnectionException. Authentication failures get their own
            // message.
            try
            {
                _logger.Info($"service hub connection starting to url {_hubConnection.Url}");

                // Authentication must run first so the headers and encrypter are in place before
                // the first request goes out.
                AuthenticateConnection();
                
                // Blocks the calling thread until the start task completes. A failure arrives
                // wrapped in AggregateException and lands in the general catch.
                _hubConnection.Start().Wait();
                
                _logger.Info($"service hub connection started to url {_hubConnection.Url}");
            }
            catch (AuthenticationException ex)
            {
                _logger.Error(ex, _hubConnection.Url);
                throw new ConnectionException("failed to authenticate service connection");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, _hubConnection.Url);
                throw new ConnectionException("failed to start service connection");
            }
        }
        
        /// <summary>
        /// Async counterpart of Start, with the same step order and error mapping.
        /// </summary>
        public async Task StartAsync()
        {
            try
            {
                _logger.Info($"service hub connection starting to url {_hubConnection.Url}");

                await AuthenticateConnectionAsync();
                
                await _hubConnection.Start();
                
                _logger.Info($"service hub connection started to url {_hubConnection.Url}");
            }
            catch (AuthenticationException ex)
            {
                _logger.Error(ex, _hubConnection.Url);
                throw new ConnectionException("failed to authenticate service connection");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, _hubConnection.Url);
                throw new ConnectionException("failed to start service connection");
            }
        }
        
        public void Stop()
        {
            _hubConnection.Stop();
        }

        public IHubProxy CreateProxy(string proxyName)
        {
            _logger.Info($"service hub connection creating proxy for {proxyName}");
            
            return _hubConnection.CreateHubProxy(proxyName);
        }

        public void Dispose()
        {
            _hubConnection?.Dispose();
        }
        
        
        /// <summary>
        /// Only a 401 carried as an inner WebException triggers reauthentication; other errors are
        /// only logged. Reauthentication replaces the headers and encrypter for later requests and
        /// does not restart the connection.
        /// </summary>
        private void OnError(Exception ex)
        {
            _logger.Error(ex, $"service hub connection error occured to url {_hubConnection.Url}");
            
            var webException = ex.InnerException as WebException;
            
            if (webException != null)
            {
                if (webException.Response is HttpWebResponse httpWebResponse && httpWebResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _logger.Info($"service hub connection attempt to reauthenticate");
                    // The silent variant is used because an exception must not escape this event
                    // handler.
                    AuthenticateSilently();
                }
            }
        }
        
        /// <summary>
        /// Both this and the Disconnected state change report false, so one drop can notify
        /// subscribers twice.
        /// </summary>
        private void OnClosed()
        {
            _logger.Info($"service hub connection closed to url {_hubConnection.Url}.");
            NotifyConnectionChanged(false);
        }

        private void OnStateChanged(StateChange stateChange)
        {
            _logger.Info($"service hub connection state changed to {_hubConnection.Url} from {stateChange.OldState} to {stateChange.NewState}");
            
            // Connecting is transitional and is not reported. Reconnecting and Disconnected both
            // report false.
            if (stateChange.NewState == ConnectionState.Connecting)
            {
                return;
            }
            
            var isConnected = stateChange.NewState == ConnectionState.Connected;
            
            NotifyConnectionChanged(isConnected);
        }

        private void NotifyConnectionChanged(bool isConnected)
        {
            // The field is read once, so a handler removed concurrently cannot cause a null
            // reference here.
            _connectionChanged?.Invoke(new ConnectionChangedArgs(isConnected));
        }

        private void AuthenticateSilently()
        {
            try
            {
                AuthenticateConnection();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, _hubConnection.Url);
            }
        }

        private void AuthenticateConnection()
        {
            // The encrypter and token must come from the same call, because the token is encrypted
            // with that encrypter.
            var (encrypter, token) = _clientConnectionAuthenticator.Authenticate(_authenticationOptions);
            
            SetAuthenticationHeaders(encrypter, token);
            
            // From here on, Send encrypts all outgoing data with this encrypter.
            _hubConnection.SetEncrypter(encrypter);
        }

        private async Task AuthenticateConnectionAsync()
        {
            var (encrypter, token) = await _clientConnectionAuthenticator.AuthenticateAsync(_authenticationOptions);
            
            SetAuthenticationHeaders(encrypter, token);
            
            _hubConnection.SetEncrypter(encrypter);
        }

        private void SetAuthenticationHeaders(IConnectionEncrypter encrypter, string token)
        {
            // The public key travels in plain text next to the encrypted token.
            var encryptedTokenString = encrypter.EncryptBase64String(token);
            
            _hubConnection.Headers["sf-token"] = encryptedTokenString;
            _hubConnection.Headers["sf-pk"] = encrypter.PublicKeyString;
        }
    }
}
