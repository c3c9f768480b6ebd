using System.Diagnostics;
using System.Threading.Tasks;

namespace Calvelix.Application.Processes.Strategies;

public class ApplicationShutdown : IApplicationShutdown, IProcessStrategy
{
    public Task Execute()
    {
        return ShutdownApplication();
    }

    private static Task ShutdownApplication()
    {
        // After 2 seconds, force-kills every process named Calvelix.exe, this one included. The
        // call returns at once.
        Process.Start(new ProcessStartInfo("cmd", "/s /c \"timeout 2 & taskkill /IM \"Calvelix.exe\" /F\"")
        {
            CreateNoWindow = true
        });
        return Task.CompletedTask;
    }
}
