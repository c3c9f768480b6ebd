/*
 * Registers Scheduler, TimerFactory and SchedulerFactory under every interface each one
 * implements, with Autofac's default per-dependency lifetime, and returns the builder for
 * chaining.
 */
using Autofac;
using Calvelix.Utilities.Scheduling.Factories;

namespace Calvelix.Utilities.Scheduling.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterScheduler(this ContainerBuilder builder)
        {
            builder.RegisterType<Scheduler>().AsImplementedInterfaces();
            builder.RegisterType<TimerFactory>().AsImplementedInterfaces();
            builder.RegisterType<SchedulerFactory>().AsImplementedInterfaces();
            return builder;
        }
    }
}
