/*
 * Fetches an antivirus license through the antivirus client and records its id and file path
 * through the settings client. Initialize reads the stored record first and only calls
 * ForceInitialize when there is no record or its file is missing on disk. ForceInitialize fetches
 * through GetLicense and saves the result. DeleteLicense removes the stored file, then clears the
 * setting.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Functional;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.Infrastructure.Antivirus.License
{
    public class AntivirusLicense : IAntivirusLicense
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IAntivirusClient _antivirusClient;
        private readonly IAntivirusSettingsClient _antivirusSettingsClient;
        
        private readonly IFileSystemService _fileSystemService;
        private readonly string _licensePath;

        public AntivirusLicense(IAntivirusClient antivirusClient, IAntivirusSettingsClient antivirusSettingsClient,
            IFileSystemService fileSystemService, string licensePath)
        {
            _antivirusClient = antivirusClient;
            _antivirusSettingsClient = antivirusSettingsClient;
            _fileSystemService = fileSystemService;
            _licensePath = licensePath;
        }

        public async Task Initialize()
        {
            var client = await _antivirusSettingsClient.GetAntivirusLicense();
            
            // File.Exists returns false for a null path, so a stored record with no path also
            // leads to a fresh fetch.
            if (client != null && File.Exists(client.LicensePath))
            {
                return;
            }
            
            // A failed fetch surfaces here as the DomainException thrown by GetLicense; Initialize
            // does not catch it.
            await ForceInitialize();
        }

        public async Task ForceInitialize()
        {
            var antivirusLicense = await GetLicense();
            
            if (antivirusLicense.HasValue)
            {
                await _antivirusSettingsClient.SetAntivirusLicense(antivirusLicense.Value);
            }
        }

        public async Task DeleteLicense()
        {
            try
            {
                var license = await _antivirusSettingsClient.GetAntivirusLicense();
                // When nothing is stored, the null-conditional passes a null path to TryDelete.
                _fileSystemService.TryDelete(license?.LicensePath);
                
                // Clearing runs only after the delete call returns. If either step throws, the
                // error is logged and swallowed, so the stored record may remain.
                await _antivirusSettingsClient.SetAntivirusLicense(null);
            }
            catch (Exception e)
            {
                Logger.Error(e, "DeleteLicense");
            }
        }

        private async Task<Option<LicenseInformation>> GetLicense()
        {
            try
            {
                // The token cancels the request after 30 seconds. That cancellation lands in the
                // catch below like any other failure.
                var antivirusLicense =
                    await _antivirusClient.GetAntivirusLicense(_licensePath,
                        new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token);

                // Only the id and path are copied from the client's response into the stored
                // LicenseInformation.
                return new LicenseInformation {LicenseId = antivirusLicense.LicenseId, LicensePath = antivirusLicense.LicensePath};
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "GetLicense");
                throw new DomainException(DomainExceptionTypes.AntivirusLicenseNotAvailable, ex);
            }
        }
    }
}
