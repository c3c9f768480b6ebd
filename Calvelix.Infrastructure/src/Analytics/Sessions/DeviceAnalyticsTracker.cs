/*
 * At each analytics session start, writes the device brand and model into the session analytics.
 */
using Calvelix.Domain.Analytics.Sessions.Events;
using Calvelix.Utilities.Device;

namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public class DeviceAnalyticsTracker : AnalyticsTracker
    {
        private readonly IDeviceService _deviceService;

        public DeviceAnalyticsTracker(IAnalyticsDataStorage analyticsStorage, ISessionAnalyticsTracker sessionAnalyticsTracker,
            IDeviceService deviceService) : base(analyticsStorage, sessionAnalyticsTracker)
        {
            _deviceService = deviceService;
        }

        protected override void HandleSessionStart(AnalyticsSessionStarted message)
        {
            var deviceInfo = GetDeviceInfoSafely();
            UpdateSessionAnalytics(a =>
            {
                a.DeviceBrand = deviceInfo.Brand;
                a.DeviceModel = deviceInfo.Model;
            });
        }

        /// <summary>
        /// Any exception from the device service is swallowed and gives two empty strings, so
        /// session start still finishes and the fields are set to empty.
        /// </summary>
        private (string Brand, string Model) GetDeviceInfoSafely()
        {
            try
            {
                var (brand, model) = _deviceService.GetDeviceInfo();
                // Repacked so the result has the Brand and Model element names the caller reads.
                return (brand, model);
            }
            catch
            {
                return (string.Empty, string.Empty);
            }
        }
    }
}
