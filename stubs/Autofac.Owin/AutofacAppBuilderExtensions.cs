// Stand-in for the Autofac.Owin package (UseAutofacLifetimeScopeInjector), which NuGet does not
// serve here. Only the old OWIN start-up code (023 ContainerConfig) calls it. The middleware it
// adds gives each request its own Autofac lifetime scope, kept in the OWIN environment under
// "autofac:OwinLifetimeScope" and disposed when the request ends.
using Autofac;

namespace Owin
{
    using AppFunc = Func<IDictionary<string, object>, Task>;

    public static class AutofacAppBuilderExtensions
    {
        public const string LifetimeScopeKey = "autofac:OwinLifetimeScope";

        public static IAppBuilder UseAutofacLifetimeScopeInjector(this IAppBuilder app, ILifetimeScope container)
        {
            Func<AppFunc, AppFunc> middleware = next => async environment =>
            {
                await using var requestScope = container.BeginLifetimeScope("AutofacWebRequest");
                environment[LifetimeScopeKey] = requestScope;
                await next(environment);
            };

            return app.Use(middleware);
        }
    }
}
