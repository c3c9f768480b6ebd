/*
 * Adapts Caliburn.Micro's bootstrapper to an Autofac container. Configure builds the container
 * once and registers one shared event aggregator and the auto-subscription module before the
 * subclass adds its own registrations. The GetInstance, GetAllInstances and BuildUp overrides then
 * send every framework lookup to that container. Container stays null until Configure has run, so
 * any resolve call before that throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Builder;
using Caliburn.Micro;

namespace Calvelix.Application.Ioc
{
    public class AutofacBootstrapper : BootstrapperBase
    {
        public AutofacBootstrapper() : base(true)
        {
        }

        protected IContainer Container { get; private set; }

        /// <summary>
        /// Sealed so the order stays fixed: environment setup, then the base registrations, then
        /// the subclass registrations, then Build.
        /// </summary>
        protected sealed override void Configure()
        {
            ConfigureEnvironmentVariables();

            var builder = new ContainerBuilder();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterModule<EventAggregationAutoSubscriptionModule>();
            ConfigureContainer(builder);

            Container = builder.Build(ContainerBuildOptions.None);
        }

        protected virtual void ConfigureEnvironmentVariables()
        {
        }

        protected sealed override object GetInstance(Type service, string key)
        {
            // With no service type, the key serves both as the type name passed to Type.GetType
            // and as the registration name.
            if (service == null && !string.IsNullOrEmpty(key))
            {
                var serviceAsType = Type.GetType(key);
                return Container.ResolveNamed(key, serviceAsType);
            }
            else if (!string.IsNullOrEmpty(key))
            {
                return Container.ResolveNamed(key, service);
            }

            return Container.Resolve(service);
        }

        protected sealed override IEnumerable<object> GetAllInstances(Type service)
        {
            // Resolving IEnumerable of the service makes Autofac return every registration of it.
            return (Container.Resolve(typeof(IEnumerable<>).MakeGenericType(service))) as IEnumerable<object>;
        }

        protected sealed override void BuildUp(object instance)
        {
            Container.InjectProperties(instance);
        }

        protected virtual void ConfigureContainer(ContainerBuilder builder)
        {
        }

        protected override async void OnExit(object sender, EventArgs e)
        {
            await Container.DisposeAsync();
            Container.Dispose();
        }

        protected T Resolve<T>() => Container.Resolve<T>();

        protected T Resolve<T>(string name) => Container.ResolveNamed<T>(name);

        /// <summary>
        /// Leaves out assemblies already held by AssemblySource so they are not added a second
        /// time.
        /// </summary>
        protected override IEnumerable<Assembly> SelectAssemblies() =>
            base.SelectAssemblies().Where(a => !AssemblySource.Instance.Contains(a));
    }
}
