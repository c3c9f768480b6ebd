/*
 * Registers the API layer in an Autofac container: typed API clients, DNS resolvers, token, device
 * and URL providers, and configuration-bound options. Each API client gets its HttpClient through
 * a ResolvedParameter that matches the constructor argument typed HttpClient. That parameter calls
 * one of the private Create*HttpClient helpers, which resolve the base URL from IApiUrlProvider,
 * gather a list of handlers and pass both to IHttpClientFactory. The helpers run inside the
 * container when a component is resolved, so everything they resolve must be registered by then.
 * Every helper except the DoH one also assigns the process-wide
 * ServicePointManager.SecurityProtocol.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Autofac;
using Autofac.Core;
using DnsClient;
using Microsoft.Extensions.Configuration;
using Calvelix.API;
using Calvelix.API.Certificate;
using Calvelix.API.Http;
using Calvelix.API.Http.Handlers;
using Calvelix.API.Options;
using Calvelix.API.Parsers;
using Calvelix.API.Providers;
using Calvelix.API.Services;
using Calvelix.API.Subscriptions.Clients;
using Calvelix.Infrastructure.Networking.DnsService.Options;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Notifiers;
using Calvelix.Infrastructure.Networking.DnsService.Resolvers.Providers;
using Calvelix.Infrastructure.Networking.NetworkPing;
using Calvelix.Infrastructure.Networking.VPN;
using Calvelix.Service.Common.Api.Providers;
using Calvelix.Service.Common.Dns.Managers;
using Calvelix.Service.Common.Dns.Providers;
using Calvelix.Service.Features.Authentication.Providers;
using Calvelix.Service.Features.VpnConnection.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.AppVersion;
using Calvelix.Utilities.Device;
using DohResolver = Calvelix.Infrastructure.Networking.DnsService.Resolvers.DohResolver;
using IHttpClientFactory = Calvelix.API.Http.IHttpClientFactory;

namespace Calvelix.Service.Common.Api.Registration
{
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Returns the same builder so calls can be chained. GetMtlsCertificateSecret is evaluated
        /// here, during registration; the client and lookup-client helpers are captured in lambdas
        /// and run only when a dependent component is resolved.
        /// </summary>
        public static ContainerBuilder RegisterApi(this ContainerBuilder builder, IConfiguration config)
        {
            builder.RegisterType<HttpClientFactory>()
                .AsImplementedInterfaces();

            builder.RegisterHttpHandlers();

            // Matches any constructor parameter typed HttpClient. The lambda runs on every
            // resolution, so AuthorizationApiClient, which has no SingleInstance, gets a new
            // HttpClient and a new handler chain each time it is resolved.
            var authClientServiceWithParameter = new ResolvedParameter(
                    (a, b) => a.ParameterType == typeof(HttpClient),
                    (_, b) => b.CreateAuthorizationHttpClient());

            builder.RegisterType<AuthorizationApiClient>()
                .WithParameter(authClientServiceWithParameter)
                .AsImplementedInterfaces();

            builder.RegisterHttpHandlers();

            // One parameter object serves four registrations, but its lambda runs per resolution.
            // WireguardApiClient, SubscriptionApiClient and WebContentBlockerApiClient are
            // singletons, so each builds its own client once; UserClient builds a new one on each
            // resolution.
            var retryClientServiceWithParameter = new ResolvedParameter(
                (a, b) => a.ParameterType == typeof(HttpClient),
                (_, b) => b.CreateCoreApiHttpClient());

            // The section key is a literal, so renaming WireguardApiOptions leaves it unchanged,
            // unlike the nameof keys at the end of the method.
            builder.RegisterOptions<WireguardApiOptions>(config, "WireguardApiOption");
            builder.RegisterType<WireguardApiClient>()
                .WithParameter(retryClientServiceWithParameter)
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<SubscriptionApiClient>()
                .WithParameter(retryClientServiceWithParameter)
                .AsImplementedInterfaces()
                .SingleInstance();

            // TokenClient's chain has no TokenRenewalHandler or AuthenticationHandler. AsSelf also
            // lets it be resolved by its concrete type.
            var tokenClientWithParameter = new ResolvedParameter(
                (a, b) => a.ParameterType == typeof(HttpClient),
                (_, b) => b.CreateCoreTokenHttpClient());

            builder.RegisterType<TokenClient>()
                .WithParameter(tokenClientWithParameter)
                .AsSelf()
                .AsImplementedInterfaces();

            builder.RegisterType<UserClient>()
                .WithParameter(retryClientServiceWithParameter)
                .AsSelf()
                .AsImplementedInterfaces();

            builder.RegisterType<WebContentBlockerApiClient>()
                .WithParameter(retryClientServiceWithParameter)
                .AsImplementedInterfaces()
                .SingleInstance();

            // HttpPinger's client has no base address and no custom handlers, only a per-request
            // timeout.
            var pingerServiceWithParameter = new ResolvedParameter(
                (a, b) => a.ParameterType == typeof(HttpClient),
                (_, b) => b.CreateNetworkPingerHttpClient());

            builder.RegisterType<HttpPinger>()
                .WithParameter(pingerServiceWithParameter)
                .AsSelf()
                .AsImplementedInterfaces();

            builder.RegisterDnsLookupClient();

            builder.RegisterType<HostnameResolver>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<DnsClientResolver>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterMemoryCache();

            var dohClientService = new ResolvedParameter(
                (a, b) => a.ParameterType == typeof(HttpClient),
                (_, b) => b.CreateDohClient());

            // Supplies a new EmptyDnsResolutionNotifier instead of resolving
            // IDnsResolutionNotifier from the container. Because DohResolver is a singleton, this
            // runs once per container.
            var notifierParameter = new ResolvedParameter(
                (a, b) => a.ParameterType == typeof(IDnsResolutionNotifier),
                (_, _) => new EmptyDnsResolutionNotifier());
            
            builder.RegisterType<DohResolver>()
                .WithParameter(dohClientService)
                .WithParameter(notifierParameter)
                .AsImplementedInterfaces()
                .SingleInstance();

            // Autofac matches a named parameter to the constructor parameter with exactly that
            // name, so the constructor argument must be called ExpectedCommonName. The digest
            // passed here is computed once, at registration.
            builder.RegisterType<CertificateProvider>()
                .WithParameter(nameof(CertificateProvider.ExpectedCommonName), GetMtlsCertificateSecret())
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<WindowsDeviceService>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<AppVersionProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<TokenProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            
            builder.RegisterType<TokenRenewalEvaluator>()
                .AsImplementedInterfaces();

            builder.RegisterType<DnsResolveOptionsProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            
            // Exposed through its interfaces and as its concrete type; with SingleInstance, both
            // routes yield the same object.
            builder.RegisterType<DnsResolveOptionsManager>()
                .AsImplementedInterfaces()
                .AsSelf()
                .SingleInstance();

            builder.RegisterType<HostnameResolverProvider>()
                .AsImplementedInterfaces();

            builder.RegisterType<DeviceDataProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<ComputerVpnStatusProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();

            builder.RegisterType<ConstrainedUrlProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();

            // Without SingleInstance, each Create*HttpClient call gets a new ApiUrlProvider, whose
            // GetApiBaseUrl checks ApiOptions.IsTestApi.
            builder.RegisterType<ApiUrlProvider>()
                .AsImplementedInterfaces();

            builder.RegisterType<JwtTokenParser>()
                .AsImplementedInterfaces();

            // Each call binds a configuration section named after the type. ApiOptions feeds both
            // the host choice in ApiUrlProvider and every ResiliencyHandler built by
            // CreateResiliencyHandler.
            builder.RegisterOptions<ApiOptions>(config, nameof(ApiOptions));
            builder.RegisterOptions<SubscriptionApiOptions>(config, nameof(SubscriptionApiOptions));
            builder.RegisterOptions<DnsResolveOptions>(config, nameof(DnsResolveOptions));
            builder.RegisterOptions<HttpClientOptions>(config, nameof(HttpClientOptions));

            return builder;
        }
        
        /// <summary>
        /// Each handler is registered AsSelf with Autofac's default instance-per-dependency
        /// lifetime. Every Resolve in the client helpers therefore yields a new handler object, and
        /// no handler instance sits in two clients' pipelines.
        /// </summary>
        private static void RegisterHttpHandlers(this ContainerBuilder builder)
        {
            builder.RegisterType<LoggingHandler>()
                .AsSelf();

            builder.RegisterType<ExceptionHandler>()
                .AsSelf();
            
            builder.RegisterType<DnsResolvingHandler>()
                .AsSelf();           
            
            builder.RegisterType<AuthenticationHandler>()
                .AsSelf();

            builder.RegisterType<TokenRenewalHandler>()
                .AsSelf();

            builder.RegisterType<DeviceIdHeaderHandler>()
                .AsSelf();
            
            builder.RegisterType<ResiliencyHandler>()
                .AsSelf();
            
            builder.RegisterType<MTlsHandler>().AsSelf();
        }

        /// <summary>
        /// Builds the client for AuthorizationApiClient with the fullest chain: MTlsHandler first,
        /// then resiliency, DNS, token renewal, authentication, device ID, logging and exception
        /// handlers, passed to the factory in that order.
        /// </summary>
        private static HttpClient CreateAuthorizationHttpClient(this IComponentContext context)
        {
            // Plain assignment replaces the process-wide protocol set with TLS 1.2 alone. It
            // affects every ServicePointManager-based connection, not just this client.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var baseUrl = context.Resolve<IApiUrlProvider>().GetApiBaseUrl();
            var userAgent = GetUserAgentHeader();

            var factory = context.Resolve<IHttpClientFactory>();

            var client = factory.Create(
                baseUrl,
                context.Resolve<MTlsHandler>(),
                context.CreateResiliencyHandler(),
                context.Resolve<DnsResolvingHandler>(),
                context.Resolve<TokenRenewalHandler>(),
                context.Resolve<AuthenticationHandler>(),
                context.Resolve<DeviceIdHeaderHandler>(),
                context.Resolve<LoggingHandler>(),
                context.Resolve<ExceptionHandler>()
            );

            // Set on the default headers, so every request from this client carries the
            // version-based User-Agent.
            client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
            return client;
        }

        /// <summary>
        /// Unlike the authorization and token clients, this chain starts with a plain
        /// HttpClientHandler that has decompression enabled instead of MTlsHandler, and puts
        /// DeviceIdHeaderHandler last.
        /// </summary>
        private static HttpClient CreateCoreApiHttpClient(this IComponentContext context)
        {
            var baseUrl = context.Resolve<IApiUrlProvider>().GetApiBaseUrl();
            var userAgent = GetUserAgentHeader();

            // Explicitly allow TLS 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var handler = new HttpClientHandler();

            // Decompression is enabled only where the handler reports support; where it does, gzip
            // and deflate responses reach callers already decoded.
            if (handler.SupportsAutomaticDecompression)
            {
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            var httpClientFactory = context.Resolve<IHttpClientFactory>();

            var client = httpClientFactory.Create(
                baseUrl,
                handler,
                context.CreateResiliencyHandler(),
                context.Resolve<TokenRenewalHandler>(),
                context.Resolve<AuthenticationHandler>(),
                context.Resolve<DnsResolvingHandler>(),
                context.Resolve<LoggingHandler>(),
                context.Resolve<ExceptionHandler>(),
                context.Resolve<DeviceIdHeaderHandler>());

            client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
            // Sends a Connection: close header, so the server closes the connection after each
            // response and each request opens a new connection.
            client.DefaultRequestHeaders.ConnectionClose = true;
            return client;
        }

        /// <summary>
        /// Token requests go through MTlsHandler, resiliency, device ID, DNS, logging and exception
        /// handlers, without the authentication and token-renewal handlers.
        /// </summary>
        private static HttpClient CreateCoreTokenHttpClient(this IComponentContext context)
        {
            // Explicitly allow TLS 1.2
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var baseUrl = context.Resolve<IApiUrlProvider>().GetApiBaseUrl();
            var userAgent = GetUserAgentHeader();

            var factory = context.Resolve<IHttpClientFactory>();

            var client = factory.Create(
                baseUrl,
                context.Resolve<MTlsHandler>(),
                context.CreateResiliencyHandler(),
                context.Resolve<DeviceIdHeaderHandler>(),
                context.Resolve<DnsResolvingHandler>(),
                context.Resolve<LoggingHandler>(),
                context.Resolve<ExceptionHandler>()
            );
            
            client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
            return client;
        }
        
        private static HttpClient CreateNetworkPingerHttpClient(this IComponentContext context)
        {
            //Explicitly allow TLS 1.2 for sockets created using HttpWebRequest or WebRequest
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var pingerOptions = context.Resolve<VpnConnectionNetworkOptions>();
            var factory = context.Resolve<IHttpClientFactory>();
            // With no base address set, HttpPinger has to send absolute URLs; HttpClient rejects
            // relative ones when BaseAddress is null.
            var httpClient = factory.Create(new HttpClientHandler());

            // HttpClient.Timeout covers each whole request and must be set before the first
            // request. For example, a 2-second NetworkCheckSinglePingTimeout cancels any ping
            // still pending after 2 seconds.
            httpClient.Timeout = pingerOptions.NetworkCheckSinglePingTimeout;
            return httpClient;
        }

        /// <summary>
        /// Built with new rather than resolved, so each call returns a distinct instance bound to
        /// the current IConstrainedUrlProvider and ApiOptions.
        /// </summary>
        private static ResiliencyHandler CreateResiliencyHandler(this IComponentContext context)
        {
            var constrainedUrlProvider = context.Resolve<IConstrainedUrlProvider>();
            var apiOptions = context.Resolve<ApiOptions>();
            return new ResiliencyHandler(constrainedUrlProvider, apiOptions);
        }

        /// <summary>
        /// The DoH client has a fixed address that does not follow ApiOptions.IsTestApi. It has no
        /// logging, resiliency or DNS-resolving handlers and does not touch SecurityProtocol.
        /// </summary>
        private static HttpClient CreateDohClient(this IComponentContext context)
        {
            var messageAccept = "application/dns-message";
            var dnsOverHttpsUrl = "https://dns.calvelix.com/dns-query";

            var httpClientFactory = context.Resolve<IHttpClientFactory>();
            var httpClient = httpClientFactory.Create(dnsOverHttpsUrl, new HttpClientHandler());
            // Added to the default headers, so every query DohResolver sends asks for the binary
            // DNS message media type.
            httpClient.DefaultRequestHeaders.Accept.Add(MediaTypeWithQualityHeaderValue.Parse(messageAccept));

            return httpClient;
        }

        private static void RegisterDnsLookupClient(this ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterType<DnsClientOptionsProvider>()
                .AsImplementedInterfaces();

            // With SingleInstance, this lambda runs once, at the first resolution of
            // ILookupClient. A malformed entry in DnsServers makes IPAddress.Parse throw
            // FormatException at that point, and the server list read then is the one the client
            // keeps.
            containerBuilder.Register((p) =>
            {
                var dnsResolveOptions = p.Resolve<DnsResolveOptions>();
                var servers = dnsResolveOptions.DnsServers
                    .Select(IPAddress.Parse)
                    .ToArray();

                var lookupClientOptions = p.Resolve<IDnsClientOptionsProvider>()
                    .GetOptions(servers, true, dnsResolveOptions.DnsResolveTimeoutPerTry);

                return new LookupClient(lookupClientOptions);
            })
                .As<ILookupClient>()
                .SingleInstance();
        }

        private static string GetUserAgentHeader()
        {
            var version = typeof(RegistrationExtensions).Assembly.GetName().Version;

            // If the version is missing, the parts are empty, which yields "Calvelix Windows/..".
            var userAgent = $"Calvelix Windows/{version?.Major}.{version?.Minor}.{version?.Build}";

            return userAgent;
        }

        /// <summary>
        ///     Base64 encoded sha512 value of the certificate secret.
        /// </summary>
        private static string GetMtlsCertificateSecret()
        {
            // SHA-512 yields 64 bytes, which Base64 encodes as an 88-character string ending in
            // two padding characters.
            using var sha512 = SHA512.Create();
            var secret = "<MTLS_CERTIFICATE_SECRET>";
            // The secret is hashed as UTF-8 bytes. Changing the text or the encoding changes the
            // digest, and with it the name CertificateProvider expects.
            var hash = sha512.ComputeHash(Encoding.UTF8.GetBytes(secret));

            return Convert.ToBase64String(hash);
        }
    }
}
