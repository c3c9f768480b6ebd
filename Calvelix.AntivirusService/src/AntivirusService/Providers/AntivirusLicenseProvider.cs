/*
 * Keeps the current license in memory and announces each change through the event aggregator.
 * SetLicense replaces the stored id and path and publishes LicenseInformationChanged, while
 * ClearLicense drops them and publishes LicenseRemoved. LicensePath and LicenseExists are worked
 * out again on every read from the current License, and LicenseExists asks the file system
 * service.
 */
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Messaging.Events;
using Calvelix.AntivirusService.Providers.Interfaces;
using Calvelix.Messaging;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Providers
{
    public class AntivirusLicenseProvider : IAntivirusLicenseProvider
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFileSystemService _fileSystemService;

        public AntivirusLicenseProvider(IEventAggregator eventAggregator, IFileSystemService fileSystemService)
        {
            _eventAggregator = eventAggregator;
            _fileSystemService = fileSystemService;
        }

        public string? LicensePath => License?.LicensePath;
        public LicenseInformation? License { get; private set; }
        public bool LicenseExists => _fileSystemService.FileExists(LicensePath);

        public void SetLicense(uint licenseId, string licensePath)
        {
            License = new LicenseInformation
            {
                LicenseId = licenseId,
                LicensePath = licensePath
            };

            // PublishAsync is not awaited, so SetLicense can return before subscribers have
            // handled the event.
            _eventAggregator.PublishAsync(new LicenseInformationChanged(licenseId, licensePath));
        }

        public void ClearLicense()
        {
            License = null;
            // License is already null when subscribers react, so LicensePath reads null from then
            // on.
            _eventAggregator.PublishAsync(new LicenseRemoved());
        }
    }
}
