/*
 * Keeps per-app split tunneling in step with user settings and sessions. Listener callbacks cache
 * the normal and reverse app lists and their on/off flags. On login the cached reverse list is
 * applied ahead of the normal one, and on logout tunneling is disabled and the driver stopped. An
 * update filters the apps, sends their paths to the client, then blocks on a wait handle that the
 * client's change event releases before it saves the list and enabled flag. Domain errors from
 * login updates and from client change reports go out through OnUpdateWhitelisterDomainException.
 */
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.SplitTunneling;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Domain.Features.SplitTunneling
{
    public class AppSplitTunnelingManager : IListenUserLogin, IListenUserLogout,
        IListenWhitelisterStatusChanged, IListenReverseWhitelisterStatusChanged,
        IListenWhitelistedAppsChanged, IListenReverseWhitelistedAppsChanged
    {
        public event EventHandler<DomainException> OnUpdateWhitelisterDomainException;

        private readonly IUserApplicationProvider _registryApplicationProvider;
        private readonly SettingsStorage _settingsStorage;
        private readonly IAppSplitTunnelClient _splitTunnelingController;
        private readonly IUserMostPopularApplications _userMostPopularApplications;

        /// <summary>
        /// Both lists start empty so GetAllApplications and a login update work before any change
        /// callback has arrived.
        /// </summary>
        private IEnumerable<UserApplication> _reverseWhitelistedApps = new List<UserApplication>();
        private bool _isReverseWhitelisterOn;

        private IEnumerable<UserApplication> _whitelistedApps = new List<UserApplication>();
        private bool _isWhitelisterOn;

        /// <summary>
        /// Starts unsignaled and resets after releasing one waiter, so each update consumes one
        /// change report; a report that arrives while nothing waits leaves it set and the next wait
        /// returns at once.
        /// </summary>
        private readonly AutoResetEvent _waitHandler = new AutoResetEvent(false);

        public AppSplitTunnelingManager(
            IAppSplitTunnelClient splitTunnelingController,
            SettingsStorage settingsStorage,
            IUserApplicationProvider registryApplicationProvider,
            IUserMostPopularApplications userMostPopularApplications)
        {
            _splitTunnelingController = splitTunnelingController;
            _settingsStorage = settingsStorage;
            _registryApplicationProvider = registryApplicationProvider;
            _userMostPopularApplications = userMostPopularApplications;
            Validate();
        }

        private void Validate()
        {
            // Without this subscription the wait in UpdateAppSplitTunneling would only end at its
            // timeout.
            _splitTunnelingController.SplitTunnelingChanged += HandleSplitTunnelingChanged;
        }

        /// <summary>
        /// A DomainException from the provider yields an empty list, so callers still get cached
        /// and popular apps; other exceptions propagate.
        /// </summary>
        private IEnumerable<UserApplication> GetInstalledApplications()
        {
            try
            {
                return _registryApplicationProvider.GetUserApps();
            }
            catch (DomainException)
            {
                return new List<UserApplication>();
            }
        }

        public IEnumerable<UserApplication> GetAllApplications(bool isReverse)
        {
            var applications = isReverse ? _reverseWhitelistedApps : _whitelistedApps;
            var installedApplications = GetInstalledApplications();

            // Cached list first, then installed, then popular apps, with duplicates collapsed by
            // UserApplication equality; the file-existence filter runs each time the result is
            // enumerated.
            return applications.Union(installedApplications)
                .Union(_userMostPopularApplications.GetMostPopularUserApplications())
                .Distinct()
                .Where(x => CheckFileExist(x.ApplicationPath));
        }

        public void OnReverseWhitelistedAppsChanged(List<UserApplication> reverseWhitelistedApps)
        {
            // Keeps the caller's list reference, so later changes to that list show up here.
            _reverseWhitelistedApps = reverseWhitelistedApps;
        }

        public void OnReverseWhitelisterStatusChanged(bool isOn)
        {
            _isReverseWhitelisterOn = isOn;
        }

        /// <summary>
        /// Reverse mode wins when both flags are on; as async void the caller does not wait, and
        /// only DomainException is caught and forwarded.
        /// </summary>
        public async void OnUserLoggedIn(User user)
        {
            try
            {
                if (_isReverseWhitelisterOn)
                {
                    await UpdateAppSplitTunneling(_reverseWhitelistedApps, true);
                }
                else if (_isWhitelisterOn)
                {
                    await UpdateAppSplitTunneling(_whitelistedApps, false);
                }
            }
            catch (DomainException domainException)
            {
                OnUpdateWhitelisterDomainException?.Invoke(this, domainException);
            }
        }

        public async void OnUserLoggedOut()
        {
            try
            {
                // Disables before stopping the driver; a DomainException from either is swallowed,
                // and one from the disable call skips StopDriver.
                await _splitTunnelingController.DisableAppSplitTunneling();
                await _splitTunnelingController.StopDriver();
            }
            catch (DomainException)
            {
            }
        }

        public void OnWhitelistedAppsChanged(List<UserApplication> whitelistedApps)
        {
            _whitelistedApps = whitelistedApps;
        }

        public void OnWhitelisterStatusChanged(bool isOn)
        {
            _isWhitelisterOn = isOn;
        }

        /// <summary>
        /// The flag is saved before the client call, so a client failure still leaves the chosen
        /// mode's setting off.
        /// </summary>
        public async Task DisableAppSplitTunneling(bool isReverse)
        {
            if (isReverse)
            {
                await _settingsStorage.SaveReverseAppSplitTunnelingEnabled(false);
            }
            else
            {
                await _settingsStorage.SaveAppSplitTunnelingEnabled(false);
            }

            await _splitTunnelingController.DisableAppSplitTunneling();
        }

        public async Task EnableAppSplitTunneling(bool isReverse)
        {
            // Passes the whole cached list; unselected or missing apps are dropped inside the
            // update.
            await UpdateAppSplitTunneling(isReverse ? _reverseWhitelistedApps : _whitelistedApps, isReverse);
        }

        public async Task UpdateAppSplitTunneling(IEnumerable<UserApplication> applications, bool isReverse)
        {
            // Task.Run keeps the blocking WaitOne off the caller's thread.
            await Task.Run(async () =>
            {
                // For example, three apps where one is unselected and one points to a deleted
                // file: one path is sent and only that app is saved.
                var appsWithValidPath = UpdatedAppsPath(applications);

                var appPaths = appsWithValidPath.Select(x => x.ApplicationPath).ToArray();
                await _splitTunnelingController.EnableAppSplitTunneling(appPaths, isReverse);
                // Waits until the client raises SplitTunnelingChanged, so settings are saved after
                // the driver has reported back; a report that never comes holds it up 30 seconds.
                _waitHandler.WaitOne(TimeSpan.FromSeconds(30));

                // The list is saved before the enabled flag; this runs even when the client
                // reported an error, since the wait does not check the outcome.
                if (isReverse)
                {
                    await _settingsStorage.SaveReverseSplitTunnelingApps(appsWithValidPath);
                    await _settingsStorage.SaveReverseAppSplitTunnelingEnabled(true);
                }
                else
                {
                    await _settingsStorage.SaveSplitTunnelingApps(appsWithValidPath);
                    await _settingsStorage.SaveAppSplitTunnelingEnabled(true);
                }
            });
        }

        private static List<UserApplication> UpdatedAppsPath(IEnumerable<UserApplication> applications)
        {
            // Keeps only selected apps whose path is an existing absolute file, then removes
            // duplicates by UserApplication equality.
            var userApps = applications.Where(x => x.IsSelected)
                                       .Where(x => CheckFileExist(x.ApplicationPath))
                                       .Distinct()
                                       .ToList();

            return userApps;
        }

        public bool IsAppSplitTunnelingConfiguredToBeEnabled()
        {
            return _isWhitelisterOn || _isReverseWhitelisterOn;
        }

        private static bool CheckFileExist(string path)
        {
            // Relative paths such as "notepad.exe", non-file URI schemes and null all return false
            // without touching the disk.
            if (Uri.TryCreate(path, UriKind.Absolute, out var uri) && uri.IsFile)
            {
                return File.Exists(path);
            }

            return false;
        }

        private void HandleSplitTunnelingChanged(object sender, SplitTunnelingChangedEventArgs change)
        {
            // Released before the error is raised so a waiting update resumes even when the change
            // failed.
            _waitHandler.Set();
            if (change.Exception != null)
            {
                OnUpdateWhitelisterDomainException?.Invoke(this, change.Exception);
            }
        }
    }
}
