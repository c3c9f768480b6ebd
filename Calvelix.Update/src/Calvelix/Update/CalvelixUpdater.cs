/*
 * Public entry point of the updater: its constructors build the pipeline (feed download, update
 * search, setup download, setup checks, stored updates) and its methods hand calls to it. The feed
 * downloader and setup downloader share one HttpClient, and setup checks run through a file
 * certificate validator that wraps the caller's ICertificateValidator. CheckForUpdate,
 * RemoveUpdates and DownloadUpdateAsync run one at a time through a shared semaphore, while
 * UpdateAsync, GetReleases and GetStoredInstallerPath do not take it. UpdateAsync launches
 * whatever setup is already stored for the channel, so a download has to come first. Failures
 * other than UpdateException are wrapped in an UpdateException that keeps the original as its
 * inner exception.
 */
using Calvelix.Update.Internals;
using Calvelix.Update.Internals.Feed;
using Calvelix.Update.Internals.Storage;
using Calvelix.Update.Internals.Utility;
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Update
{
    public class CalvelixUpdater : ICalvelixUpdater
    {
        /// <summary>
        /// The installed version is fixed at construction and passed to every update query and
        /// removal.
        /// </summary>
        private readonly Version _userVersion;
        private readonly ISetupLauncher _setupLauncher;
        private readonly UpdateManager _updateManager;
        private readonly ReleaseHistoryDownloader _releaseHistoryDownloader;
        private readonly ICertificateValidator _certificateValidator;

        /// <summary>
        /// Takes the product name and version from the entry assembly and creates its own
        /// HttpClient with a five-minute timeout.
        /// </summary>
        public CalvelixUpdater(string feedUrl, ICertificateValidator certificateValidator) : this(
            feedUrl,
            GetEntryAssemblyName().Name,
            GetEntryAssemblyName().Version,
            IsolatedStorageFile.GetUserStoreForDomain,
            new HttpClient { Timeout = TimeSpan.FromMinutes(5) },
            certificateValidator)
        {
        }

        /// <summary>
        /// Uses the caller's HttpClient as given, timeout included, for both feed and setup
        /// downloads.
        /// </summary>
        public CalvelixUpdater(string feedUrl, HttpClient httpClient, ICertificateValidator certificateValidator) : this(
            feedUrl,
            GetEntryAssemblyName().Name,
            GetEntryAssemblyName().Version,
            IsolatedStorageFile.GetUserStoreForDomain,
            httpClient,
            certificateValidator)
        {
        }

        /// <summary>
        /// For hosts whose entry assembly does not carry the right product name or version.
        /// </summary>
        public CalvelixUpdater(string feedUrl, string product, Version userVersion, ICertificateValidator certificateValidator) : this(
            feedUrl,
            product,
            userVersion,
            IsolatedStorageFile.GetUserStoreForDomain,
            new HttpClient { Timeout = TimeSpan.FromMinutes(5) },
            certificateValidator)
        {
        }

        /// <summary>
        /// Takes ready-made collaborators instead of building them, and checks none of them. The
        /// one feed downloader serves both update search and release history.
        /// </summary>
        internal CalvelixUpdater(
            string product,
            Version userVersion,
            ISetupLauncher setupLauncher,
            IFeedDownloader feedDownloader,
            ISetupDownloader setupDownloader,
            ISetupFileValidator setupFileValidator,
            IUpdateRepository updateRepository,
            IFileSystemService fileSystemService,
            ICertificateValidator certificateValidator
            )
        {
            _setupLauncher = setupLauncher;
            _userVersion = userVersion;

            // The product name becomes the folder under local application data where downloaded
            // setups are written.
            var setupFilePathBuilder = new SetupFilePathBuilder(product);

            var updateDownloader = new UpdateDownloader(feedDownloader, setupFilePathBuilder, setupDownloader, setupFileValidator);

            _updateManager = new UpdateManager(updateRepository, updateDownloader, fileSystemService);
            _releaseHistoryDownloader = new ReleaseHistoryDownloader(feedDownloader);
            _certificateValidator = certificateValidator;
        }

        /// <summary>
        /// Initial count 1, so at most one guarded operation runs per instance. It is a field
        /// initializer, so it exists whichever constructor runs.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1);

        private CalvelixUpdater(
            string feedUrl,
            string product,
            Version userVersion,
            Func<IsolatedStorageFile> isoStoreFactory,
            HttpClient httpClient,
            ICertificateValidator certificateValidator)
        {
            // All arguments are checked before any component is built.
            Guard.NotEmpty(feedUrl, nameof(feedUrl));
            Guard.NotEmpty(product, nameof(product));
            Guard.NotNull(userVersion, nameof(userVersion));
            Guard.NotNull(httpClient, nameof(httpClient));
            Guard.NotNull(certificateValidator, nameof(certificateValidator));

            _setupLauncher = new SetupLauncher();
            _userVersion = userVersion;

            var setupDownloader = new SetupDownloader(httpClient);
            var setupFilePathBuilder = new SetupFilePathBuilder(product);

            var feedDownloader = new FeedDownloader(httpClient, feedUrl);
            // The store receives the factory delegate rather than an opened isolated storage file.
            var repository = new UpdateRepository(new UpdatesStore(isoStoreFactory));
            // The caller's validator is wrapped twice: first for files, then into the length, hash
            // and signature check used after each download.
            var fileCertificateValidator = new FileCertificateValidator(certificateValidator);
            var setupFileValidator = new SetupFileValidator(fileCertificateValidator);
            var updateDownloader = new UpdateDownloader(feedDownloader, setupFilePathBuilder, setupDownloader, setupFileValidator);
            var fileSystemService = new FileSystemService();

            _updateManager = new UpdateManager(repository, updateDownloader, fileSystemService);
            _releaseHistoryDownloader = new ReleaseHistoryDownloader(feedDownloader);
            _certificateValidator = certificateValidator;
        }

        /// <param name="userUpdateLevel">0-100</param>
        /// <param name="isArm64">Set to true if the app is a 64 bit ARM application</param>
        public virtual async Task<UpdateInfo> CheckForUpdate(int userUpdateLevel = 0, string updateChannel = "default", bool isArm64 = false)
        {
            Guard.NotEmpty(updateChannel, nameof(updateChannel));

            // Awaited before the try, so the finally below releases only a semaphore that was
            // actually taken.
            await _lock.WaitAsync();
            try
            {
                return await _updateManager.FindNewestUpdate(updateChannel, _userVersion, userUpdateLevel, isArm64);
            }
            catch (UpdateException)
            {
                // Already an UpdateException, so it is rethrown unchanged and not wrapped a second
                // time.
                throw;
            }
            catch (Exception exception)
            {
                throw new UpdateException("Failed to check for update.", exception);
            }
            finally
            {
                // Without this release, a failed check would leave the semaphore at zero and block
                // every later guarded call.
                _lock.Release();
            }
        }

        public virtual async Task RemoveUpdates()
        {
            await _lock.WaitAsync();
            try
            {
                await _updateManager.RemoveUpdates(_userVersion);
            }
            catch (UpdateException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new UpdateException("Failed to remove updates.", exception);
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Runs synchronously without the semaphore and returns an already-completed task.
        /// </summary>
        public virtual Task<string> GetStoredInstallerPath(string updateChannel)
        {
            return Task.FromResult(_updateManager.GetStoredInstallerPath(updateChannel));
        }

        /// <param name="userUpdateLevel">0-100</param>
        /// <param name="isArm64">Set to true if the app is a 64 bit ARM application</param>
        public virtual async Task<UpdateInfo> DownloadUpdateAsync(int userUpdateLevel = 0, string updateChannel = "default", bool isArm64 = false)
        {
            Guard.NotEmpty(updateChannel, nameof(updateChannel));

            await _lock.WaitAsync();
            try
            {
                return await _updateManager.DownloadNewestUpdate(updateChannel, _userVersion, userUpdateLevel, isArm64);
            }
            catch (UpdateException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new UpdateException("Failed to update.", exception);
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Runs without the semaphore. The shutdown callback goes to the launcher, which runs it
        /// only after a setup process has been started.
        /// </summary>
        public virtual async Task<bool> UpdateAsync(string updateChannel = "default", Func<Task> shutdownCallback = null)
        {
            Guard.NotEmpty(updateChannel, nameof(updateChannel));

            try
            {
                // Reads the setup path and arguments stored for the channel. Nothing is downloaded
                // here.
                var setup = _updateManager.GetStoredUpdate(updateChannel);
                return await _setupLauncher.Start(setup.SetupPath, setup.Arguments, shutdownCallback);
            }
            catch (UpdateException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new UpdateException("Failed to update.", exception);
            }
        }

        public virtual async Task<IList<ReleaseInfo>> GetReleases(string updateChannel = "default")
        {
            Guard.NotEmpty(updateChannel, nameof(updateChannel));

            try
            {
                // Reads the feed directly, without the semaphore or the update repository.
                return await _releaseHistoryDownloader.GetReleases(updateChannel);
            }
            catch (UpdateException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new UpdateException("Failed to update.", exception);
            }
        }

        private static AssemblyName GetEntryAssemblyName()
        {
            // GetEntryAssembly can return null, for example when called from unmanaged code. That
            // case is turned into an UpdateException here, and it is hit while a public
            // constructor is still evaluating its arguments.
            var assembly = Assembly.GetEntryAssembly() ?? throw new UpdateException("Failed to get entry assembly.");
            return assembly.GetName();
        }
    }
}
