/*
 * Runs the manual VPN connection screen, keeping one child view visible at a time and switching
 * between the connection form and the connected summary as VPN state changes arrive. Activation
 * starts on the form, and a Connected state fills the summary from the form's host, port and
 * protocol before showing it.
 */
using System.Windows;
using Caliburn.Micro;
using Calvelix.Domain.VPN;
using Calvelix.Headers;



namespace Calvelix.Features.ManualConnect.ViewModels
{
    public class ManualConnectionViewModel : Conductor<object>.Collection.OneActive, IListenVpnStateChange
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IVpnConnectionManager _vpnConnectionManager;
        private readonly ManualConnectionFormViewModel _formViewModel;
        private readonly ConnectedViewModel _connectedViewModel;

        public ManualConnectionViewModel(IEventAggregator eventAggregator, ManualConnectionFormViewModel formViewModel, ConnectedViewModel connectedViewModel, IVpnConnectionManager vpnConnectionManager)
        {
            _eventAggregator = eventAggregator;
            _vpnConnectionManager = vpnConnectionManager;
            _formViewModel = formViewModel;
            _connectedViewModel = connectedViewModel;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Showing the form on each activation means reopening the screen returns to the form
            // even if the connected view was last active.
            this.ActivateItem(_formViewModel);
        }

        /// <summary>
        /// VPN state implementor
        /// </summary>
        public VpnState VpnState { get { return _vpnConnectionManager.VpnState; } }

        public void GoBack()
        {
            _eventAggregator.PublishOnUIThread(new GoBackMessage());
        }

        public void OnVpnStateChange(VpnStateChangedEventArgs args)
        {
            // The bound VpnState property only reads through to the manager, so the view must be
            // told to read it again here.
            NotifyOfPropertyChange("VpnState");
            if (args.State == VpnState.Connected)
            {
                // An empty port is shown as 500, so host h with no port reads h:500.
                _connectedViewModel.ConnectionInfo = string.Format("Connected to custom location, {0}:{1} with {2} protocol.", _formViewModel.Host, _formViewModel.Port ?? 500, _formViewModel.SelectedProtocol.Value.ProtocolName);
                this.ActivateItem(_connectedViewModel);
            }
            if (args.State == VpnState.Connecting) this.ActivateItem(_formViewModel);
        }
    }
}
