/*
 * Registers the Quartz-based scheduling parts with Autofac. Schedulers and their providers are
 * created per dependency and the factories as singletons, so each resolved QuartzScheduler gets
 * its own SchedulerProvider.
 */
using Autofac;
using Quartz.Spi;

namespace Calvelix.Utilities.Scheduling.QuartzScheduler.Extensions
{
    public static class ContainerBuilderExtensions
    {
        public static void RegisterQuartzScheduler(this ContainerBuilder builder)
        {
            builder.RegisterType<SchedulerProvider>().As<ISchedulerProvider>().InstancePerDependency();
            builder.RegisterType<QuartzScheduler>().As<IScheduler>().InstancePerDependency();
            builder.RegisterType<JobFactory>().As<IJobFactory>().SingleInstance();
            builder.RegisterType<QuartzJobFactory>().As<Quartz.Spi.IJobFactory>().SingleInstance();
            builder.RegisterType<TriggerFactory>().As<ITriggerFactory>().SingleInstance();
        }

        /// <summary>
        /// Job types are registered per dependency, both as IJob&lt;TJobData&gt; and as themselves.
        /// This matches the IJob&lt;T&gt; type that JobFactory records, so the container builds a
        /// fresh job for each run.
        /// </summary>
        public static void RegisterScheduledJob<TJob, TJobData>(this ContainerBuilder builder)
            where TJob : IJob<TJobData>
            where TJobData : IJobData
        {
            builder.RegisterType<TJob>().As<IJob<TJobData>>().AsSelf().InstancePerDependency();
        }
    }
}
