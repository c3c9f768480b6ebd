/*
 * Subscribes each instance Autofac activates to the container's event aggregator when it
 * implements any IHandle<T>. The subscription is tied to the lifetime scope that resolved the
 * instance. The hook sits at the end of the activation phase of every registration's pipeline, so
 * the instance already exists when it runs. Exceptions thrown by handlers are logged instead of
 * reaching the publisher.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using Caliburn.Micro;
using NLog;
using Calvelix.Utilities.Disposables;

namespace Calvelix.Application.Ioc
{
    public sealed class EventAggregationAutoSubscriptionModule : Module
    {
        private static readonly ILogger _logger = NLog.LogManager.GetLogger("EventHandler");

        protected override void AttachToComponentRegistration(IComponentRegistryBuilder registry, IComponentRegistration registration)
        {
            registration.PipelineBuilding += (_, pipeline) =>
            {
                pipeline.Use(PipelinePhase.Activation, MiddlewareInsertionMode.EndOfPhase, (context, next) =>
                {
                    // Runs the rest of activation first so that context.Instance is populated.
                    next(context);

                    var instance = context.Instance;
                    // A null instance, or one with no IHandle<> interface, is left alone.
                    if (!(instance?.GetType().GetInterfaces().Any(q => q.IsGenericType && q.GetGenericTypeDefinition() == typeof(IHandle<>)) ?? false))
                    {
                        return;
                    }

                    var scope = context.Resolve<ILifetimeScope>();
                    var eventAggregator = scope.Resolve<IEventAggregator>();
                    eventAggregator.Subscribe(instance, CatchAllHandler);
                    var autoRelease = new DisposableAction(() => eventAggregator.Unsubscribe(instance));
                    // Hands the unsubscribe action to the resolving scope's disposer, which ties
                    // it to that scope's lifetime.
                    scope.Disposer.AddInstanceForDisposal(autoRelease);
                });
            };
        }

        /// <summary>
        /// Passed to Subscribe as the marshal function, so every delivery to the subscriber is
        /// awaited inside this try block.
        /// </summary>
        private static async Task CatchAllHandler(Func<Task> handle)
        {
            try
            {
                await handle();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Exception occure while handling event");
            }
        }
    }
}
