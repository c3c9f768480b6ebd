/*
 * Adds the client-process authentication middleware to the OWIN pipeline, passing it the
 * authentication service resolved from the Autofac container.
 */
using Autofac;
using Owin;
using Calvelix.Infrastructure.Communication.Authentication;
using Calvelix.Service.Middlewares;

namespace Calvelix.Service.Configuration
{
    public static class AppConfig
    {
        public static IAppBuilder ConfigureApp(this IAppBuilder app, IContainer container)
        {
            return app.Use<ClientProcessAuthenticationMiddleware>(container.Resolve<IAuthenticationService>());
        }
    }
}
