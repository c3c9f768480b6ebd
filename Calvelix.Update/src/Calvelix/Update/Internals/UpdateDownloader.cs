/*
 * Finds an update in the feed and downloads and checks its setup. GetUpdate downloads all channels
 * and passes them, with the OS version, to UpdateFinder. GetSetupFile then picks the standard or
 * ARM64 package from the chosen Update, downloads it to a fresh path and validates it. It returns
 * the path only when the file passes.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Update.Internals.Utility;
using Calvelix.Update.Internals.Feed;
using NLog;

namespace Calvelix.Update.Internals
{
    public class UpdateDownloader : IUpdateFacade
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IFeedDownloader _feedDownloader;
        private readonly SetupFilePathBuilder _setupFilePathBuilder;
        private readonly ISetupDownloader _setupDownloader;
        private readonly ISetupFileValidator _setupFileValidator;

        public UpdateDownloader(IFeedDownloader feedDownloader, SetupFilePathBuilder setupFilePathBuilder, ISetupDownloader setupDownloader, ISetupFileValidator setupFileValidator)
        {
            _feedDownloader = feedDownloader;
            _setupFilePathBuilder = setupFilePathBuilder;
            _setupDownloader = setupDownloader;
            _setupFileValidator = setupFileValidator;
        }

        public async Task<Option<Update>> GetUpdate(string updateChannel, Version userVersion, int userUpdateLevel, bool isArm64)
        {
            var channels = await _feedDownloader.DownloadAsync();

            // The running OS version is read here on each call and passed to UpdateFinder with the
            // channel, level and installed version.
            var userOsVersion = Environment.OSVersion.Version;
            return UpdateFinder.Find(channels, updateChannel, userUpdateLevel, userVersion, userOsVersion, isArm64);
        }

        public async Task<Option<string>> GetSetupFile(string updateChannel, Version userVersion, Update update, bool isArm64)
        {
            // The same flag picks the URL, length and hash, so all three always come from the same
            // package.
            var setupUrl = isArm64 ? update.ArmSetupUrl : update.SetupUrl;
            var setupFileLength = isArm64 ? update.ArmSetupFileLength : update.SetupFileLength;
            var setupFileHash = isArm64 ? update.ArmSetupFileHash : update.SetupFileHash;
            // The folder is named after the installed version passed in, not the update's version.
            var setupFilePath = _setupFilePathBuilder.Build(updateChannel, userVersion);

            _logger.Info($"Downloading setup from {setupUrl}");
            await _setupDownloader.DownloadAsync(setupUrl, setupFilePath);
            _logger.Info($"Download is completed");
            // Length, hash and signature are checked on the file that was just written.
            var isValid = _setupFileValidator.IsValid(setupFilePath, setupFileLength, setupFileHash);
            _logger.Info($"Downloaded setup is valid: {isValid}");

            // A file that fails validation stays on disk. Only its path is withheld by returning
            // None.
            return isValid ? Option<string>.Some(setupFilePath) : Option<string>.None;
        }
    }
}
