/*
 * Controls a native DNS filtering listener through IDnsFilterNativeMethodsWrapper and turns its
 * integer return codes into .NET exceptions. Start validates its inputs, stops any listener that
 * is already running, and then starts a new one with a listen endpoint, resolver options, filter
 * options and a logging callback. The setters and ClearDnsCache work only on a running listener
 * and throw InvalidOperationException otherwise, so Start must succeed before they are called.
 * Strings passed to the native side are built by small formatters in ip:port and username:password
 * form.
 */
using System.Runtime.InteropServices;
using NLog;
using Calvelix.Infrastructure.Networking.NetworkAdapters.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Models;
using Calvelix.Service.Features.WebContentBlocker.Enums;
using Calvelix.Service.Features.WebContentBlocker.Models;
using Calvelix.Service.Features.WebContentBlocker.NativeMethods;
using Calvelix.Service.Features.WebContentBlocker.Options;
using Calvelix.Utilities.Extensions;

namespace Calvelix.Service.Features.WebContentBlocker.Services.NetworkServices
{
    public class DnsFilterService : IDnsFilterService
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IDnsFilterNativeMethodsWrapper _dnsFilterNativeMethodsWrapper;

        public DnsFilterService(IDnsFilterNativeMethodsWrapper dnsFilterNativeMethodsWrapper)
        {
            _dnsFilterNativeMethodsWrapper = dnsFilterNativeMethodsWrapper;
        }

        public void Start(DnsFilterSettings settings, DnsFilterOptions options, ServiceCredentials credentials)
        {
            if (settings.WebCategoryBitwiseFlags.Length == 0)
            {
                throw new ArgumentException("WebCategoryBitwiseFlags cannot be empty");
            }

            if (string.IsNullOrWhiteSpace(credentials.Username))
            {
                throw new ArgumentException("Username cannot be empty");
            }

            if (string.IsNullOrWhiteSpace(credentials.Password))
            {
                throw new ArgumentException("Password cannot be empty");
            }

            // All validation above runs before this point, so invalid input throws without
            // touching an existing listener and leaves it running. Only valid input replaces the
            // running listener.
            if (IsRunning())
            {
                Stop();
            }

            // The static Logger method is passed as the native log callback, and the return code
            // is checked only after the call completes.
            var returnCode = _dnsFilterNativeMethodsWrapper.StartListener(
                GetEndpointParameter(settings.ListenerEndpointIpv4),
                GetResolveOptionsParameter(options.DnsRequestTimeout, settings.DnsResolverIpAddress),
                GetFilterOptionsParameter(settings, options, credentials),
                Logger);

            HandleExitCode(returnCode);
        }

        public void Stop()
        {
            // When the listener is not running this does nothing, so callers can invoke Stop
            // without checking first.
            if (IsRunning())
            {
                _dnsFilterNativeMethodsWrapper.StopListener();
            }
        }

        public bool IsRunning()
        {
            var status = _dnsFilterNativeMethodsWrapper.GetStatus();

            // Only a status of exactly 1 counts as running, and any other value is treated as not
            // running.
            return status == 1;
        }

        public void SetCategories(ulong[] webCategoryBitwiseFlags)
        {
            if (webCategoryBitwiseFlags.Length == 0)
            {
                throw new ArgumentException("webCategoryBitwiseFlags cannot be empty");
            }

            if (!IsRunning())
            {
                throw new InvalidOperationException("Can't set categories cause the listener is not running");
            }

            // The array of category flag words is combined by AggregateBitwiseFlags into the
            // single value the native call takes, the same way Start builds the categories field.
            var aggregateBitwiseFlags = webCategoryBitwiseFlags.AggregateBitwiseFlags();
            var returnCode = _dnsFilterNativeMethodsWrapper.SetCategories(aggregateBitwiseFlags);

            HandleExitCode(returnCode);
        }

        public void SetResolverEndpoint(IpEndpoint endpoint)
        {
            ArgumentNullException.ThrowIfNull(endpoint);

            if (!IsRunning())
            {
                throw new InvalidOperationException("Can't set resolver endpoint cause the listener is not running");
            }

            var returnCode = _dnsFilterNativeMethodsWrapper.SetResolverAddress(GetEndpointParameter(endpoint));

            HandleExitCode(returnCode);
        }

        public void SetCredentials(string username, string password)
        {
            // Whitespace-only values are rejected as well. Both checks raise
            // ArgumentNullException, whereas Start raises ArgumentException for the equivalent
            // checks.
            if (string.IsNullOrWhiteSpace(username))
            {
                throw new ArgumentNullException(nameof(username));
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                throw new ArgumentNullException(nameof(password));
            }

            if (!IsRunning())
            {
                throw new InvalidOperationException("Can't set credentials cause the listener is not running");
            }

            var returnCode = _dnsFilterNativeMethodsWrapper.SetCredentials(GetCredentialParameter(username, password));

            HandleExitCode(returnCode);
        }

        public void ClearDnsCache()
        {
            if (!IsRunning())
            {
                throw new InvalidOperationException("Can't set resolver endpoint cause the listener is not running");
            }

            _dnsFilterNativeMethodsWrapper.ClearCache();
        }

        /// <summary>
        /// Success returns normally and Failure becomes InvalidOperationException. The
        /// ArgumentException code becomes ArgumentException, and any other value becomes
        /// InvalidOperationException carrying the raw code, so unrecognised codes are never
        /// silently accepted.
        /// </summary>
        private static void HandleExitCode(int exitCode)
        {
            switch (exitCode)
            {
                case (int)DnsFilterReturnCodes.Success:
                    break;
                case (int)DnsFilterReturnCodes.Failure:
                    throw new InvalidOperationException("Internal library error occurred");
                case (int)DnsFilterReturnCodes.ArgumentException:
                    throw new ArgumentException("Invalid arguments provided in method call.");
                default:
                    throw new InvalidOperationException($"Unknown error code returned by library: {exitCode}");
            }
        }

        private static void Logger(int level, nint pointer)
        {
            // The native side passes the message as a pointer to UTF-8 text, which is read into a
            // managed string before logging.
            var message = Marshal.PtrToStringUTF8(pointer);

            switch ((DnsFilterLogLevels)level)
            {
                // Native Debug maps to NLog Trace, one level lower, and any level outside the four
                // known values falls back to Info.
                case DnsFilterLogLevels.Debug:
                    _logger.Trace(message);
                    break;
                case DnsFilterLogLevels.Info:
                    _logger.Info(message);
                    break;
                case DnsFilterLogLevels.Warning:
                    _logger.Warn(message);
                    break;
                case DnsFilterLogLevels.Error:
                    _logger.Error(message);
                    break;
                default:
                    _logger.Info(message);
                    break;
            }
        }

        private static string GetEndpointParameter(IpEndpoint endpoint)
        {
            // For example, address A and port 53 produce "A:53".
            return $"{endpoint.IpAddress}:{endpoint.Port}";
        }

        private static string GetHttpsEndpointParameter(UrlEndpoint endpoint)
        {
            return $"https://{endpoint.UrlAddress}:{endpoint.Port}";
        }

        private static DnsFilterNativeMethods.ResolveOptions GetResolveOptionsParameter(TimeSpan timeout, IpEndpoint dnsResolver)
        {
            // The resolver address uses the same ip:port form as the listen endpoint, and the
            // timeout passes through ToSafeIntSeconds.
            return new DnsFilterNativeMethods.ResolveOptions
            {
                resolver_address = GetEndpointParameter(dnsResolver),
                resolver_timeout = timeout.ToSafeIntSeconds()
            };
        }

        private static string GetCredentialParameter(string username, string password)
        {
            // The two parts are joined with a colon, so user u and password p give "u:p". Start
            // and SetCredentials both use this form.
            return $"{username}:{password}";
        }

        private static DnsFilterNativeMethods.FilterOptions GetFilterOptionsParameter(DnsFilterSettings settings, DnsFilterOptions options, ServiceCredentials credentials)
        {
            // blocked_entry_ttl goes through ToSafeUintSeconds, while the other durations use
            // ToSafeIntSeconds. Credentials and categories are built the same way as in
            // SetCredentials and SetCategories.
            return new DnsFilterNativeMethods.FilterOptions
            {
                server_url = GetHttpsEndpointParameter(options.DohServerEndpoint),
                server_name = options.DohServerName,
                server_timeout = options.DohRequestTimeout.ToSafeIntSeconds(),
                blocked_entry_ttl = options.DohServerBlockedEntryCacheTtl.ToSafeUintSeconds(),
                cache_unused_entry_ttl = options.DohServerUnusedEntryCacheTtl.ToSafeIntSeconds(),
                credentials = GetCredentialParameter(credentials.Username, credentials.Password),
                categories = settings.WebCategoryBitwiseFlags.AggregateBitwiseFlags()
            };
        }
    }
}
