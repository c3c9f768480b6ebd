/*
 * Autofac registration helpers, each grouping the services for one feature: the memory cache with
 * the options types it needs, the Quartz scheduler with its job and trigger factories, and a
 * single job type.
 */
using Autofac;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Calvelix.Utilities.Cache;
using Calvelix.Utilities.Scheduling.QuartzScheduler;

namespace Calvelix.Utilities
{
    /// <summary>
    /// ContainerBuilderExtensions extension methods.
    /// </summary>
    public static class ContainerBuilderExtensions
    {
        /// <summary>
        /// Registers memory cache containers.
        /// </summary>
        /// <param name="builder">ContainerBuilder instance.</param>
        public static void RegisterMemoryCache(this ContainerBuilder builder)
        {
            // MemoryCache's constructor takes IOptions<MemoryCacheOptions>, so the options factory
            // and manager are registered as open generics for Autofac to build them.
            builder.RegisterGeneric(typeof(OptionsFactory<>)).As(typeof(IOptionsFactory<>));
            builder.RegisterGeneric(typeof(OptionsManager<>)).As(typeof(IOptions<>));

            // One cache is shared by every resolver for the container's lifetime.
            builder.RegisterType<MemoryCache>().As<IMemoryCache>().SingleInstance();

            // Each IMemoryCache<T> gets a new KeySafeMemoryCache, which resolves the shared
            // IMemoryCache above.
            builder.RegisterGeneric(typeof(KeySafeMemoryCache<>)).As(typeof(IMemoryCache<>));
        }

        /// <summary>
        /// Registers quartz scheduler.
        /// </summary>
        /// <param name="builder">ContainerBuilder instance.</param>
        public static void RegisterQuartzScheduler(this ContainerBuilder builder)
        {
            // Provider and scheduler are new for each resolution, while the job and trigger
            // factories are shared singletons.
            builder.RegisterType<SchedulerProvider>().As<ISchedulerProvider>().InstancePerDependency();
            builder.RegisterType<QuartzScheduler>().As<IScheduler>().InstancePerDependency();
            builder.RegisterType<JobFactory>().As<IJobFactory>().SingleInstance();
            builder.RegisterType<QuartzJobFactory>().As<Quartz.Spi.IJobFactory>().SingleInstance();
            builder.RegisterType<TriggerFactory>().As<ITriggerFactory>().SingleInstance();
        }

        /// <summary>
        /// Registers scheduled job.
        /// </summary>
        /// <typeparam name="TJob">Job type.</typeparam>
        /// <typeparam name="TJobData">Job data type.</typeparam>
        /// <param name="builder">ContainerBuilder instance.</param>
        public static void RegisterScheduledJob<TJob, TJobData>(this ContainerBuilder builder)
            where TJob : IJob<TJobData>
            where TJobData : IJobData
        {
            // Registered under both IJob<TJobData> and its concrete type, so either can be
            // resolved, each time as a new instance.
            builder.RegisterType<TJob>()
                .As<IJob<TJobData>>()
                .AsSelf()
                .InstancePerDependency();
        }
    }
}
