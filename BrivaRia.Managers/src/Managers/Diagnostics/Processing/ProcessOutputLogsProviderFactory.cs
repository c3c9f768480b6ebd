/*
 * Creates a log provider whose process starter waits up to 2 minutes instead of the 20-second
 * default.
 */
namespace BrivaRia.Managers.Diagnostics.Processing;

public class ProcessOutputLogsProviderFactory
{
    public ProcessOutputLogsProvider Create()
    {
        return new ProcessOutputLogsProvider(new ProcessStarter
        {
            TimeOut = TimeSpan.FromMinutes(2)
        });
    }
}
