/*
 * Turns lambda expressions over the server and client interfaces into string-based IHubProxy
 * calls. Get and Invoke take a lambda such as s => s.Save(id), use the called method's name as the
 * hub method name, and evaluate each argument expression to a value. Subscribe takes a
 * method-group lambda such as c => c.Updated and registers the handler with On under that method's
 * name.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    public class TypedHubProxy<TServer, TClient> : ITypedHubProxy<TServer, TClient>
    {
        private readonly IHubProxy _hubProxy;

        public TypedHubProxy(IHubProxy hubProxy)
        {
            _hubProxy = hubProxy;
        }

        public async Task<T> Get<T>(Expression<Func<TServer, Task<T>>> invoke)
        {
            var callExpression = AsMethodExpression(invoke.Body);
            // Each argument is compiled and run on its own, so captured variables are read at call
            // time. For s => s.Save(id + 1) with id = 4, the hub receives 5. An argument that uses
            // the lambda parameter s cannot be evaluated this way.
            var arguments = callExpression.Arguments.Select(ReduceToValue).ToArray();
            return await _hubProxy.Invoke<T>(callExpression.Method.Name, arguments);
        }

        public async Task Invoke(Expression<Func<TServer, Task>> invoke)
        {
            var callExpression = AsMethodExpression(invoke.Body);
            var arguments = callExpression.Arguments.Select(ReduceToValue).ToArray();
            await _hubProxy.Invoke(callExpression.Method.Name, arguments);
        }

        public void Subscribe(Expression<Func<TClient, Action>> method, Action handler)
        {
            // The cast expects the body to be the Convert node that wraps a method group turned
            // into a delegate. Any other shape throws InvalidCastException.
            var methodInfo = GetMethodInfo((UnaryExpression) method.Body);

            _hubProxy.On(methodInfo.Name, handler);
        }

        public void Subscribe<T>(Expression<Func<TClient, Action<T>>> method, Action<T> handler)
        {
            var methodInfo = GetMethodInfo((UnaryExpression) method.Body);

            _hubProxy.On(methodInfo.Name, handler);
        }

        public void Subscribe<T1, T2>(Expression<Func<TClient, Action<T1, T2>>> method, Action<T1, T2> handler)
        {
            var methodInfo = GetMethodInfo((UnaryExpression) method.Body);

            _hubProxy.On(methodInfo.Name, handler);
        }

        private static object ReduceToValue(Expression expression)
        {
            return Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile()();
        }

        private static System.Reflection.MethodInfo GetMethodInfo(UnaryExpression unaryExpression)
        {
            var methodInfoExpression = AsMethodExpression(unaryExpression.Operand);
            // A method group converted to a delegate appears as a CreateDelegate call, with the
            // MethodInfo as a constant either on the call's target or as its last argument. This
            // takes the target when it is present, otherwise the last argument.
            var constantWithMethodInfo = (ConstantExpression) methodInfoExpression.Object ?? (ConstantExpression) methodInfoExpression.Arguments.Last();
            return (System.Reflection.MethodInfo) constantWithMethodInfo.Value;
        }

        private static MethodCallExpression AsMethodExpression(Expression expression)
        {
            if (expression is MethodCallExpression callExpression)
                return callExpression;

            // Any other body, such as a property read, is rejected before anything is sent to the
            // hub.
            throw new ArgumentException("Action must be a method call");
        }
    }
}
