/*
 * Offers fixes for one connectivity issue type, aimed at the VPN location that was most recent
 * when the dialog was built. Every action except ContactSupport first closes the dialog. It then
 * reconnects to that location, switches to a fastest optimal location other than it, or opens a
 * help guide through a browser message. ContactSupport publishes the chat link silently and leaves
 * the dialog open.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Domain.VPN;
using Calvelix.Home;

#endregion

namespace Calvelix.Dialogs.ConnectivityIssues.ViewModels
{
    public class ConnectivityIssuesSolutionsDialogViewModel : DialogScreen
    {
        private readonly IOptimalLocationManager _optimalManager;
        private readonly IVpnConnectionManager _vpnConnectionManager;

        public ConnectivityIssuesSolutionsDialogViewModel(ConnectivityIssuesType issueType, IEventAggregator eventAggregator, IAnalyticsController analyticsController,
                                                          IOptimalLocationManager optimalManager, IVpnConnectionManager vpnConnectionManager, ILegacyDialogManager dialogManager,
                                                          ICultureController cultureController) : base(eventAggregator, analyticsController, dialogManager, cultureController)
        {
            _optimalManager = optimalManager;
            _vpnConnectionManager = vpnConnectionManager;
            // Captured once, so later actions use this location even if the manager's most recent
            // location changes.
            CurrentLocation = _vpnConnectionManager.MostRecentLocation;
            IssueType = issueType;
            // The country name comes from the Geo resources, looked up by the location code under
            // the invariant culture.
            OptimalLocationInCountryText = string.Format(CultureInfo.InvariantCulture, Texts.ConnectivityIssuesModal_OptimalLocationInCountry,
                Calvelix.Application.Resources.Geo.Geo.ResourceManager.GetString(CurrentLocation.Code, CultureInfo.InvariantCulture));
        }

        public ConnectivityIssuesType IssueType { get; }

        public Location CurrentLocation { get; }

        public string OptimalLocationInCountryText { get; }

        public Action CloseAction => async () => await Close();

        public async Task ContactSupport()
        {
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.ChatWithUs, false));
        }

        public async Task Reconnect()
        {
            await Close();
            await _vpnConnectionManager.Connect(CurrentLocation, ConnectionChangeIntent.QuickConnect);
        }

        public async Task ConnectToOptimalLocation()
        {
            await Close();
            // The intent passed to both the disconnect and the following connect is
            // ReconnectToCurrentAfterConnectivityIssues.
            await _vpnConnectionManager.Disconnect(ConnectionChangeIntent.ReconnectToCurrentAfterConnectivityIssues);
            var locations = await _optimalManager.GetAll(OptimalLocationType.Fastest);
            // Example: with fastest locations [current, B, C], this picks B. If the list is empty
            // or holds only the current location, it reconnects to the current one.
            var location = locations.FirstOrDefault(a => a.ConnectionName != CurrentLocation.ConnectionName) ?? CurrentLocation;
            await _vpnConnectionManager.Connect(location, ConnectionChangeIntent.ReconnectToCurrentAfterConnectivityIssues);
        }

        public async Task OpenConnectionIssuesGuide()
        {
            await Close();
            // The second argument is the name this message is published under, and it differs for
            // each guide.
            await PublishMessage(new ShowBrowserMessage(LinkType.HelpConnectionIssues, false), "ConnectionIssues");
        }
    
        public async Task OpenSpeedIssuesGuide()
        {
            await Close();
            await PublishMessage(new ShowBrowserMessage(LinkType.SlowSpeedTroubleshooting, false), "SpeedIssues");
        }

        private async Task Close()
        {
            await TryCloseAsync();
        }

        public delegate ConnectivityIssuesSolutionsDialogViewModel Factory(ConnectivityIssuesType issueType);
    }
}
