// Stand-in for the Microsoft.AppCenter.Crashes package, which NuGet does not serve here.
// A handled error is written to the local log while Crashes is started and enabled; nothing is
// sent.
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private static volatile bool _enabled = true;

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!_enabled || !AppCenter.IsStarted(typeof(Crashes)))
            {
                return;
            }

            AppCenter.Log.Error(exception, "Error" + AppCenter.Format(properties));
        }

        public static Task SetEnabledAsync(bool enabled)
        {
            _enabled = enabled;
            AppCenter.Log.Info("Crash reporting " + (enabled ? "enabled" : "disabled"));
            return Task.CompletedTask;
        }
    }
}
