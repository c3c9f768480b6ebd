/*
 * Reports a per-process correlation id and the current process name as global properties.
 */
using Calvelix.Utilities.SystemProcesses;
using System;
using System.Collections.Generic;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights.PropertiesProviders
{
    public class ProcessInfoPropertiesProvider : IGlobalPropertiesProvider
    {
        /// <summary>
        /// Static, so it is generated once when the type is initialized and shared by every
        /// instance. As a result, all telemetry from one process run carries the same value.
        /// </summary>
        private static readonly Guid _processCorrelationId = Guid.NewGuid();

        private readonly IProcessHelper _processHelper;

        public ProcessInfoPropertiesProvider(IProcessHelper processHelper)
        {
            _processHelper = processHelper;
        }

        public IDictionary<string, string> GetProperties()
        {
            return new Dictionary<string, string>
            {
                ["ProcessCorrelationId"] = _processCorrelationId.ToString(),
                ["ProcessName"] = _processHelper.GetCurrentProcessName(),
            };
        }
    }
}
