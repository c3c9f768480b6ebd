// Stand-in for the Microsoft.AppCenter.Analytics package, which NuGet does not serve here.
// An event is written to the local log once Analytics has been started; nothing is sent.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Analytics)))
            {
                return;
            }

            AppCenter.Log.Info("Event " + name + AppCenter.Format(properties));
        }
    }
}
