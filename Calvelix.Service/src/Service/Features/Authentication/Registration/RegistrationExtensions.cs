/*
 * Registers the authentication feature's services, helpers and options in an Autofac container and
 * returns the same builder so that calls can be chained.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Calvelix.Service.Features.Authentication.External.Authenticators;
using Calvelix.Service.Features.Authentication.External.Awaiters;
using Calvelix.Service.Features.Authentication.External.AuthenticationDataProviders;
using Calvelix.Service.Features.Authentication.External.Generators;
using Calvelix.Service.Features.Authentication.External.HttpListen;
using Calvelix.Service.Features.Authentication.External.Parsers;
using Calvelix.Service.Features.Authentication.External.Providers;
using Calvelix.Service.Features.Authentication.Options;
using Calvelix.Service.Features.Authentication.Services;
using Calvelix.Service.Features.Authentication.Storages;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.Authentication.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterAuthentication(this ContainerBuilder builder, IConfiguration configuration)
    {
        // Token renewal, login and token storage are singletons, so every consumer shares one
        // instance and any state it holds.
        builder.RegisterType<TokenRenewalService>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<UserLoginService>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<TokenStorage>().AsImplementedInterfaces().SingleInstance();

        // If these three providers expose a common interface, resolving a single instance yields
        // the last one registered, while resolving an IEnumerable yields all three.
        builder.RegisterType<GoogleAuthenticationDataProvider>().AsImplementedInterfaces();
        builder.RegisterType<AppleAuthenticationDataProvider>().AsImplementedInterfaces();
        builder.RegisterType<MicrosoftAuthenticationDataProvider>().AsImplementedInterfaces();
        // ExternalAuthenticator is a singleton, but the helpers after it use Autofac's default
        // per-dependency lifetime, so each resolution creates a new instance.
        builder.RegisterType<ExternalAuthenticator>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<UnusedPortProvider>().AsImplementedInterfaces();
        builder.RegisterType<HashGenerator>().AsImplementedInterfaces();
        builder.RegisterType<ExternalAuthenticationAwaiter>().AsImplementedInterfaces();
        builder.RegisterType<ExternalAuthenticationResponseParser>().AsImplementedInterfaces();
        builder.RegisterType<HttpListener>().AsImplementedInterfaces();

        // AuthenticationOptions uses its SectionName constant, while RefreshTokenOptions uses a
        // literal section name. Renaming either section in configuration means changing the
        // matching argument here.
        builder.RegisterOptions<AuthenticationOptions>(configuration, AuthenticationOptions.SectionName);
        builder.RegisterOptions<API.Options.RefreshTokenOptions>(configuration, "refreshTokenOptions");

        return builder;
    }
}
