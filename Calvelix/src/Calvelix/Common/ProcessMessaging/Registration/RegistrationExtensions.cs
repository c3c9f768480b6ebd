/*
 * Registers the process message callback manager with Autofac as one shared instance, and returns
 * the builder so that calls can be chained.
 */
using Autofac;
using Calvelix.Common.ProcessMessaging.Managers;

namespace Calvelix.Common.ProcessMessaging.Registration
{
    public static class RegistrationExtensions
    {
        public static ContainerBuilder RegisterProcessMessages(this ContainerBuilder builder)
        {
            builder.RegisterType<ProcessMessageCallbackRegistrationManager>().AsSelf().SingleInstance();

            return builder;
        }
    }
}
