/*
 * Creates providers, each wrapping a new ProcessStarter with a two-minute TimeOut.
 */
using System;

namespace BrivaRia.Managers.Diagnostics.Processing
{
    public class ProcessOutputLogsProviderFactory
    {
        public ProcessOutputLogsProvider Create()
        {
            return new ProcessOutputLogsProvider(new ProcessStarter() {TimeOut = TimeSpan.FromMinutes(2)});
        }
    }
}
