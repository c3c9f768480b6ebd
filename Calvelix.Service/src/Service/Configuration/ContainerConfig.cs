/*
 * Adds Autofac lifetime scope injection to the OWIN pipeline and returns the same builder for
 * chaining.
 */
using Autofac;
using Owin;

namespace Calvelix.Service.Configuration
{
    public static class ContainerConfig
    {
        public static IAppBuilder ConfigureCalvelixContainer(this IAppBuilder app, IContainer container)
        {
            app.UseAutofacLifetimeScopeInjector(container);
            return app;
        }
    }
}
