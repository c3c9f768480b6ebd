/*
 * Registers the public beta testing feature with an Autofac container builder. It binds options
 * from the configuration section named BetaTestingOptions, adds the services, managers, API
 * client, repository and view models, and routes two named shared dependencies into the client and
 * repository constructors.
 */
using System.Net.Http;
using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Configuration;
using Calvelix.API.PublicBetaTesting;
using Calvelix.Common.Registration;
using Calvelix.Features.PublicBetaTesting.Managers;
using Calvelix.Features.PublicBetaTesting.Options;
using Calvelix.Features.PublicBetaTesting.Providers;
using Calvelix.Features.PublicBetaTesting.Services;
using Calvelix.Features.PublicBetaTesting.ViewModels;
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.Persistence.LiteDb.Repositories.UserData;
using Calvelix.Utilities;
using LiteDB;

namespace Calvelix.Features.PublicBetaTesting.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterPublicBetaTesting(
        this ContainerBuilder builder,
        IConfiguration configuration)
    {
        builder.RegisterOptions<BetaTestingOptions>(configuration, nameof(BetaTestingOptions));
                
        // With no lifetime given, Autofac's default instance-per-dependency applies, so each
        // resolution builds a new service or provider.
        builder.RegisterType<BetaTestingManagementService>().AsImplementedInterfaces();
        builder.RegisterType<BetaTestingStatusProvider>().AsImplementedInterfaces();
        
        // Both managers are single instances shared for the container's lifetime and are
        // registered only as their concrete types, so they must be resolved by class.
        builder.RegisterType<BetaTestingNotificationManager>()
            .SingleInstance();
        
        builder.RegisterType<BetaTestingSynchronizationManager>()
            .SingleInstance();
        
        // Matches any constructor parameter of type HttpClient and fills it from the registration
        // named "coreApiHttpClient" instead of an unnamed HttpClient.
        var httpClientParam = new ResolvedParameter(
            (a, b) => a.ParameterType == typeof(HttpClient),
            (_, b) => b.ResolveNamed<HttpClient>("coreApiHttpClient")
        );

        // Likewise, an ILiteDatabase parameter receives the "settingsDatabase" registration, so
        // the beta testing repository stores its records in that database.
        var liteDbParam = new ResolvedParameter(
            (a, b) => a.ParameterType == typeof(ILiteDatabase),
            (_, b) => b.ResolveNamed<ILiteDatabase>("settingsDatabase")
        );
        
        builder.RegisterType<BetaTestingApiClient>()
            .WithParameter(httpClientParam)
            .AsImplementedInterfaces();
        
        builder.RegisterType<BetaTestingUserRepository>()
            .WithParameter(liteDbParam)
            .AsImplementedInterfaces();
        
        builder.RegisterViewModel<BetaTestingNavigationViewModel>();
        builder.RegisterViewModel<BetaTestingJoinViewModel>();
        builder.RegisterViewModel<BetaTestingJoinedViewModel>();
        builder.RegisterViewModel<BetaTestingFeedbackViewModel>();
        builder.RegisterViewModel<BetaTestingLeaveViewModel>();
        
        builder.RegisterType<BetaVersionProvider>().AsImplementedInterfaces();
        
        // Returning the builder allows further registrations to be chained.
        return builder;
    }
}
