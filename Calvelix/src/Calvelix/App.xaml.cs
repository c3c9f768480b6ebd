using System.Linq;
using System.Windows;
using Calvelix.Application.Constants;
using Calvelix.Application.Initialization;

namespace Calvelix
{
    /// <summary>
    /// The app's entry: a second copy hands its arguments to the running one; the first copy
    /// hands the start to AppBootstrapper.
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            if (!AppSingleInstance.Start(this, !e.Args.Contains(StartupArguments.StartWithoutWindow), e.Args))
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
