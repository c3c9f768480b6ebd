/*
 * Shows the location quick connect would use and opens the location list for choosing it. The
 * location is fetched through IQuickConnect in InitializeAsync and again on every
 * OptimalLocationTypeChanged message. Both go through SetQuickConnectLocation, the only code here
 * that writes QuickConnectLocation and IsLocationAvailable.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Locations.QuickConnect;
using Calvelix.Locations;
using Calvelix.Locations.Enums;
using Calvelix.Locations.ViewModels;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Domain.Locations;

namespace Calvelix.Settings.ViewModels.Vpn
{
    public class QuickConnectViewModel : AppScreen,
        IHandle<OptimalLocationTypeChanged>
    {
        private readonly LocationsBaseViewModel.Factory _locationsBaseFactory;
        private readonly IQuickConnect _quickConnect;
        private readonly IAppNavigator _appNavigator;

        private bool _isLocationAvailable;
        private Location _quickConnectLocation;

        public QuickConnectViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IQuickConnect quickConnect,
            IAppNavigator appNavigator,
            LocationsBaseViewModel.Factory locationsBaseFactory)
            : base(eventAggregator, analyticsController)
        {
            _quickConnect = quickConnect;
            _appNavigator = appNavigator;
            _locationsBaseFactory = locationsBaseFactory;
        }

        public Location QuickConnectLocation
        {
            get => _quickConnectLocation;
            set => Set(ref _quickConnectLocation, value);
        }

        public bool IsLocationAvailable
        {
            get => _isLocationAvailable;
            set => Set(ref _isLocationAvailable, value);
        }

        public async Task HandleAsync(OptimalLocationTypeChanged message, CancellationToken cancellationToken)
        {
            await SetQuickConnectLocation();
        }

        public async Task OpenLocationList()
        {
            // Opens the locations screen in quick connect selection mode; the second factory
            // argument is passed as null.
            await _appNavigator.OpenScreen(_locationsBaseFactory(LocationPurpose.QuickConnectSelection, null));
        }

        internal override async Task InitializeAsync()
        {
            await SetQuickConnectLocation();
        }

        private async Task SetQuickConnectLocation()
        {
            // When no validated location exists, IsLocationAvailable turns false but
            // QuickConnectLocation keeps its previous value. An earlier location can therefore
            // remain in QuickConnectLocation while IsLocationAvailable is false.
            var location = await _quickConnect.GetValidatedOptimalLocation();
            IsLocationAvailable = location.HasValue;
            if (IsLocationAvailable)
            {
                QuickConnectLocation = location.Value;
            }
        }
    }
}
