// Stand-in for the Microsoft.AppCenter package (AppCenter.Start), which NuGet does not serve here.
// Nothing is sent anywhere: the services that Start names record their events and errors in the
// local log (NLog logger "AppCenter"). As with App Center, a service records nothing until it
// has been started.
using NLog;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        internal static readonly Logger Log = LogManager.GetLogger("AppCenter");

        private static readonly HashSet<Type> _startedServices = new HashSet<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            lock (_startedServices)
            {
                foreach (var service in services)
                {
                    _startedServices.Add(service);
                }
            }

            Log.Info("Started " + string.Join(", ", services.Select(s => s.Name)) + "; events are recorded in this log only");
        }

        internal static bool IsStarted(Type service)
        {
            lock (_startedServices)
            {
                return _startedServices.Contains(service);
            }
        }

        internal static string Format(IDictionary<string, string> properties)
        {
            return properties == null || properties.Count == 0
                ? string.Empty
                : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
