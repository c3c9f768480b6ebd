using System.Linq;
using System.Windows;
using Calvelix.Application.Constants;
using Calvelix.Application.Initialization;

namespace Calvelix
{
    /// <summary>
    /// The app's entry: a second copy only brings the running one to the front; the first copy
    /// hands the start to AppBootstrapper.
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            if (!AppSingleInstance.Start(this, !e.Args.Contains(StartupArguments.StartWithoutWindow)))
            {
                Shutdown();
                return;
            }

            // The bootstrapper hooks Startup, which base.OnStartup raises.
            _ = new AppBootstrapper();
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            AppSingleInstance.Stop();
        }
    }
}
