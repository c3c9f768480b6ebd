/*
 * Shows and closes one warning dialog that offers to restart the VPN service. A fixed identifier
 * lets the same dialog be closed later by id. The caller supplies the main text and description,
 * while the button text comes from the shared text resources. The primary button sends the restart
 * command through the mediator and does not wait for it, so the button callback returns at once.
 */
using System.Threading.Tasks;
using MediatR;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;
using Calvelix.Vpn.ServiceRestart.Commands;
using static Calvelix.Application.Resources.Texts;

namespace Calvelix.Vpn.ServiceRestart.Notifiers
{
    public class ServiceRestartNotifier : IServiceRestartNotifier
    {
        /// <summary>
        /// nameof gives the constant's own name as its value; show and close must use this same id,
        /// or closing would miss the open dialog.
        /// </summary>
        private const string RestartServiceDialogIdentifier = nameof(RestartServiceDialogIdentifier);

        private readonly IUserNotifier _notifier;
        private readonly IMediator _mediator;

        public ServiceRestartNotifier(IUserNotifier notifier, IMediator mediator)
        {
            _notifier = notifier;
            _mediator = mediator;
        }

        public async Task ShowServiceRestartDialog(string mainText, string description)
        {
            await _notifier.ShowDialog(new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText   = mainText,
                Description = description,
                PrimaryAction   = (BackgroundProcessFailScreen_ButtonText, () => RestartService().Forget()),
                DialogId = RestartServiceDialogIdentifier
            });
        }

        public async Task CloseServiceRestartDialog()
        {
            await _notifier.CloseById(RestartServiceDialogIdentifier);
        }
        
        private async Task RestartService()
        {
            await _mediator.Send(new RestartVpnServiceCommand());
        }
    }
}
