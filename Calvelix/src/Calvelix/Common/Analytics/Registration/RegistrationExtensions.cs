using Autofac;
using Calvelix.Common.Analytics.Managers;

namespace Calvelix.Common.Analytics.Registration;

public static class RegistrationExtensions
{
    public static ContainerBuilder RegisterAnalytics(this ContainerBuilder builder)
    {
        // One shared instance, created at start, keeps the analytics dimensions in step with the
        // app's events.
        builder.RegisterType<DimensionCacheAggregationManager>().SingleInstance();

        return builder;
    }
}
