/*
 * Shows a newly created multi-hop location and lets the user either connect to it or dismiss the
 * screen. Both actions first return the VPN router to its first screen; Connect then asks
 * VpnService to connect to MultiHopLocation with the multi-hop intent and a regular reason.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Routing.Models;

namespace Calvelix.Locations.ViewModels
{
    public class MultiHopLocationCreatedViewModel : AppScreen
    {
        private readonly VpnService _vpn;
        private readonly IAppNavigator _appNavigator;
        private Location _multiHopLocation;

        public MultiHopLocationCreatedViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IAppNavigator appNavigator,
            VpnService vpn,
            Location multiHopLocation) : base(eventAggregator, analyticsController)
        {
            MultiHopLocation = multiHopLocation;
            _appNavigator = appNavigator;
            _vpn = vpn;
        }

        /// <summary>
        /// Only the location is supplied per use; the other constructor arguments are not part of
        /// the delegate.
        /// </summary>
        public delegate MultiHopLocationCreatedViewModel Factory(Location multiHopLocation);
        
        public Location MultiHopLocation
        {
            get => _multiHopLocation;
            set => Set(ref _multiHopLocation, value);
        }

        /// <summary>
        /// Navigation is awaited before the connect attempt starts, so the attempt begins after
        /// this screen has been left.
        /// </summary>
        public async Task Connect()
        {
            await Close();

            await _vpn.TryConnect(MultiHopLocation, ConnectionChangeIntent.MultiHop, ConnectionReason.Regular);
        }

        public async Task Close()
        {
            await _appNavigator.GoToFirstScreen(RouterType.Vpn);
        }
    }
}
