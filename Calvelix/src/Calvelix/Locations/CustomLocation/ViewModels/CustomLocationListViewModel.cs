/*
 * Backs the list of custom locations a company-channel user can connect to. It loads the locations
 * from the repository on initialization and then replaces them with each CustomLocationsChanged
 * event, following the same pattern as the import screen. Connecting passes the chosen location to
 * the VPN service with the custom-location intent and a regular reason.
 */
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Locations.CustomLocation.Events;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Application;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.CustomLocation.Options;
using Calvelix.Infrastructure.CustomLocation.Repository;
using Location = Calvelix.Domain.Locations.CustomLocation;

namespace Calvelix.Locations.CustomLocation.ViewModels
{
    public class CustomLocationListViewModel : AppScreen, IHandle<CustomLocationsChanged>
    {
        private readonly ICustomLocationRepository _repository;
        private readonly VpnService _vpn;
        private readonly CompanyChannelOptions _options;
        private bool _isEnabled;

        public BindableCollection<Location> Locations { get; } = new BindableCollection<Location>();

        public CustomLocationListViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            ICustomLocationRepository repository, VpnService vpn, CompanyChannelOptions options) : base(eventAggregator, analyticsController)
        {
            _repository = repository;
            _vpn = vpn;
            _options = options;
        }

        public bool IsEnabled 
        { 
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        public Task HandleAsync(CustomLocationsChanged message, CancellationToken cancellationToken)
        {
            UpdateLocationsList(message.Locations);
            return Task.CompletedTask;
        }

        public async Task Connect(Location location)
        {
            // The result of TryConnect is awaited but not inspected, so this view model does not
            // report a failed attempt.
            await _vpn.TryConnect(location, ConnectionChangeIntent.CustomLocation, ConnectionReason.Regular);
        }

        internal override async Task InitializeAsync()
        {
            // Non-company options leave IsEnabled false and skip loading here; HandleAsync does
            // not check IsEnabled, so a later event still fills the list.
            IsEnabled = _options.IsCompany;

            if(!IsEnabled) return;

            UpdateLocationsList(await _repository.GetLocations());
        }

        private void UpdateLocationsList(IEnumerable<Location> locations)
        {
            // Full replacement keeps the list equal to the latest snapshot with no duplicates.
            Locations.Clear();
            Locations.AddRange(locations);
        }
    }
}
