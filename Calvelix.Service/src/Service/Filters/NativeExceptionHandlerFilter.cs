/*
 * Reports any exception from a hub method call to the analytics logger, tagged with the hub method
 * name, and then lets it propagate.
 */
using Microsoft.AspNetCore.SignalR;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Filters
{
    public class NativeExceptionHandlerFilter : IHubFilter
    {
        private readonly IAnalyticsLogger _analyticsLogger;

        public NativeExceptionHandlerFilter(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;    
        }

        public async ValueTask<object?> InvokeMethodAsync(HubInvocationContext context, Func<HubInvocationContext, ValueTask<object?>> next)
        {
            try
            {
                // The call is awaited, so faults from the asynchronous part are also caught.
                return await next(context);
            }
            catch (Exception ex)
            {
                _analyticsLogger.Error(ex, new PropertyDictionary
                {
                    { "HubMethod", context.HubMethodName }
                });

                // A bare throw keeps the original exception and stack trace for the filters and
                // callers outside this one.
                throw;
            }
        }
    }
}
