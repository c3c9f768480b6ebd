/*
 * Shows VPN locations and measures latency and then speeds for each one that passes the current
 * filter. On activation it loads the fastest optimal locations, applies the Recommended filter,
 * then loads the location list. The list is held in a bindable collection behind a
 * CollectionViewSource, and that view drives filtering, sorting and the order in which tests run.
 * RunTest is a toggle sharing one cancellation source with deactivation and VPN-state handling. A
 * VPN state other than disconnected or disconnecting cancels any test and closes the dialog.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Data;
using Caliburn.Micro;
using NLog;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Domain.SpeedTest;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Utilities;

namespace Calvelix.SpeedTest.ViewModels
{
    public sealed class SpeedTestViewModel : DialogScreen, IWithHeader, IHandle<VpnStateChanged>
    {
        private const string HEADER_TRANSLATION_KEY = "SpeedTest_Name_Text";
        private const string EVENT_CATEGORY = "SpeedTest";
        private const string EVENT_ACTION_START = "Start";
        private const string EVENT_ACTION_CANCEL = "Cancel";
        private const string EVENT_ACTION_QUIT = "Quit";
        private const string EVENT_ACTION_QUIT_VPN = "QuitBecauseOfVpn";

        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly SpeedTestLocationFilter _filter;
        private readonly ILocationsManager _locationsManager;
        private readonly IOptimalLocationManager _optimalManager;
        private readonly ISpeedTestService _speedTest;
        /// <summary>
        /// Backing store for the locations. The view source below wraps it, and every loop in this
        /// class walks the view, not this list.
        /// </summary>
        private readonly BindableCollection<SpeedTestLocation> _list = new();
        private readonly CollectionViewSource _listViewSource = new();
        /// <summary>
        /// Fastest optimal locations that the filter uses to choose which entries the view shows.
        /// </summary>
        private readonly List<Location> _optimal = new();
        private bool _hasFavorites;
        private bool _hasRecent;
        /// <summary>
        /// One flag is shared by all columns, so the direction flips on every Sort call whatever
        /// the property is.
        /// </summary>
        private bool _isCurrentSortAscending;

        private bool _isBusy;
        /// <summary>
        /// Replaced on each new run. Cancel on it is reached from RunTest, DeactivateAsync and the
        /// VPN handler.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        public SpeedTestViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            ILocationsManager locationsManager, IOptimalLocationManager optimalManager, ISpeedTestService speedTest,
            ILegacyDialogManager dialogManager, ICultureController cultureController, SpeedTestLocationFilter filter) : base(
            eventAggregator, analyticsController, dialogManager, cultureController)
        {
            _locationsManager = locationsManager;
            _optimalManager = optimalManager;
            _speedTest = speedTest;
            _filter = filter;

            // Must be set before List is bound, so the view reflects later Clear and AddRange
            // calls on _list.
            _listViewSource.Source = _list;

            HeaderModel = new NavigationScreenHeaderModel()
            {
                HeaderText = GetTranslation(HEADER_TRANSLATION_KEY)
            };
        }

        public ICollectionView List => _listViewSource.View;

        public bool ShareResults
        {
            get => _shareResults;
            set
            {
                Set(ref _shareResults, value);
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                Set(ref _isBusy, value);
            }
        }

        public bool HasFavorites
        {
            get
            {
                return _hasFavorites;
            }
            set
            {
                Set(ref _hasFavorites, value);
            }
        }

        public bool HasRecent
        {
            get
            {
                return _hasRecent;
            }
            set
            {
                Set(ref _hasRecent, value);
            }
        }

        private bool _shareResults;

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Cancels a running test before closing, so the pending latency or speed awaits end
            // with OperationCanceledException.
            if (message.State.IsNotDisconnectedOrDisconnecting() && IsActive)
            {
                _tokenSource?.Cancel();
                AnalyticsController.TriggerEvent(EVENT_CATEGORY, EVENT_ACTION_QUIT_VPN).Forget();
                await TryCloseAsync();
            }
        }

        public NavigationScreenHeaderModel HeaderModel { get; }

        public void Sort(string propertyName)
        {
            // Starting from false, the first call sorts ascending, the second descending, and a
            // third ascending again, even if the column changed in between.
            _isCurrentSortAscending = !_isCurrentSortAscending;

            // Clearing first keeps exactly one sort key, so a new column replaces the previous one
            // instead of becoming a secondary sort.
            _listViewSource.View.SortDescriptions.Clear();
            _listViewSource.View.SortDescriptions.Add(new SortDescription(propertyName, _isCurrentSortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending));
        }

        public void FilterLocations(SpeedTestLocationType type)
        {
            SpeedTestLocationFilter.FilterLocations(_listViewSource, _optimal, type);
        }

        public async Task RunTest()
        {
            CancellationTokenSource runSource = null;
            try
            {
                // A second call while a run is active acts as a stop button rather than starting
                // another run.
                if (IsBusy)
                {
                    _tokenSource?.Cancel();
                    // Cleared at once so the button flips back. The running call's finally also
                    // sets it false when its awaits unwind, unless a newer run has started.
                    IsBusy = false;
                    return;
                }

                IsBusy = true;
                _tokenSource = new CancellationTokenSource();
                // Keeps this run's own source, so the finally block can tell whether a newer run
                // has replaced _tokenSource since.
                runSource = _tokenSource;
                AnalyticsController.TriggerEvent(EVENT_CATEGORY, EVENT_ACTION_START).Forget();
                await ResetList();

                // Latency is measured for every visible location, in view order, before any speed
                // test starts. The view filter decides which locations are tested.
                foreach (SpeedTestLocation location in _listViewSource.View)
                {
                    await location.GetLatency(AnalyticsController, ShareResults, _tokenSource.Token);
                }

                foreach (SpeedTestLocation location in _listViewSource.View)
                {
                    await location.GetSpeeds(AnalyticsController, ShareResults, _tokenSource.Token);
                }
            }
            catch (OperationCanceledException)
            {
                AnalyticsController.TriggerEvent(EVENT_CATEGORY, EVENT_ACTION_CANCEL).Forget();
                // The finally block still runs after this return and clears IsBusy for this run.
                return;
            }
            catch (Exception e)
            {
                // Any other failure is logged and ends the run without rethrowing, so the
                // remaining locations are not tested.
                _logger.Error(e);
            }
            finally
            {
                // If run A is cancelled and run B starts before A unwinds, _tokenSource points to
                // B, so A's finally leaves IsBusy true for B. runSource is null when the call took
                // the cancel branch.
                if (runSource == null || runSource == _tokenSource)
                    IsBusy = false;
            }
        }

        internal override async Task ActivateAsync()
        {
            await base.ActivateAsync();

            // Optimal locations must load before the Recommended filter is applied, because the
            // filter reads _optimal.
            await GetOptimalLocations();
            SpeedTestLocationFilter.FilterLocations(_listViewSource, _optimal, SpeedTestLocationType.Recommended);
            await GetLocations();

            // Computed only after the list is loaded, so the flags reflect this activation's data.
            HasRecent = _list.Any(a => a.Location.IsRecent);
            HasFavorites = _list.Any(a => a.Location.IsFavorite);
        }

        internal override Task DeactivateAsync(bool close)
        {
            // Deactivation does nothing when no test is running. Otherwise it cancels the run and
            // sends a quit event whether or not the screen is closing.
            if (!IsBusy)
            {
                return Task.CompletedTask;
            }

            _tokenSource?.Cancel();
            AnalyticsController.TriggerEvent(EVENT_CATEGORY, EVENT_ACTION_QUIT).Forget();
            return Task.CompletedTask;
        }

        private async Task ResetList()
        {
            // Covers only the locations visible through the current filter. Each host is resolved
            // one after another before any measurement starts.
            foreach (SpeedTestLocation location in _listViewSource.View)
            {
                location.ResetStatistics();
                await location.ResolveHost();
            }
        }

        private async Task GetLocations()
        {
            _list.Clear();
            var locations = await _locationsManager.GetInitialLocationsFromFiles();
            _list.AddRange(
                locations.Where(a => a.Type != LocationType.Static && a.Type != LocationType.DedicatedIp)
                    .Select(a => new SpeedTestLocation(a, _speedTest))
            );
        }

        private async Task GetOptimalLocations()
        {
            _optimal.Clear();
            // Only the Fastest optimal type is requested. The result is materialized once and
            // copied into the cleared list.
            var locations = (await _optimalManager.GetAll(OptimalLocationType.Fastest)).ToList();
            _optimal.AddRange(locations);
        }
    }
}
