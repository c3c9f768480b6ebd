/*
 * Builds a TelemetryClient from a default configuration and the connection string in the options.
 * It then copies every pair from the properties provider into the client's global properties, so
 * each item that client sends carries them. The provider is read once, when the client is created,
 * so later changes in its values do not reach that client.
 */
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Calvelix.Utilities.Windows.Analytics.AppInsights.Options;

namespace Calvelix.Utilities.Windows.Analytics.AppInsights
{
    public class AppInsightsFactory : IAppInsightsFactory
    {
        private readonly IGlobalPropertiesProvider _globalPropertiesProvider;
        private readonly AppInsightsAnalyticsOptions _options;

        public AppInsightsFactory(
            IGlobalPropertiesProvider globalPropertiesProvider, 
            AppInsightsAnalyticsOptions options)
        {
            _globalPropertiesProvider = globalPropertiesProvider;
            _options = options;
        }

        public TelemetryClient CreateTelemetryClient()
        {
            // CreateDefault returns a new configuration on each call, so clients made here do not
            // share configuration objects.
            var config = TelemetryConfiguration.CreateDefault();

            config.ConnectionString = _options.ConnectionString;

            var telemetryClient = new TelemetryClient(config);

            UpdateGlobalProperties(telemetryClient.Context);

            return telemetryClient;
        }

        private void UpdateGlobalProperties(Microsoft.ApplicationInsights.DataContracts.TelemetryContext context)
        {
            foreach (var pair in _globalPropertiesProvider.GetProperties())
            {
                // Indexer assignment overwrites an existing key instead of throwing on a
                // duplicate.
                context.GlobalProperties[pair.Key] = pair.Value;
            }
        }
    }
}
