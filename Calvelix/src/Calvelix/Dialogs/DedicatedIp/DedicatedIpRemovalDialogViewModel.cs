/*
 * Asks for confirmation before deleting the stored token of one dedicated IP, whose id comes
 * through the factory. Removal sets IsRemoving, deletes the token and records a click event. Any
 * exception from either step shows a warning dialog instead. Whatever the outcome, the flag is
 * cleared and the dialog closes.
 */
#region

using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Dialogs.DialogTemplate;

#endregion

namespace Calvelix.Dialogs.DedicatedIp
{
    public class DedicatedIpRemovalDialogViewModel : DialogScreen
    {
        private readonly int _dedicatedIpId;
        private readonly IDedicatedIpService _dedicatedIpService;
        private readonly ILegacyDialogManager _dialogManager;
        private bool _isRemoving;

        public DedicatedIpRemovalDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, ILegacyDialogManager dialogManager, ICultureController cultureController,
            IDedicatedIpService dedicatedIpService, int dedicatedIpId) : base(eventAggregator, analyticsController, dialogManager, cultureController)
        {
            _dialogManager = dialogManager;
            _dedicatedIpService = dedicatedIpService;
            _dedicatedIpId = dedicatedIpId;
        }

        public bool IsRemoving
        {
            get => _isRemoving;
            set => Set(ref _isRemoving, value);
        }

        public Action CloseAction => async () =>
            await TryCloseAsync();


        public async Task RemoveDedicatedIpData()
        {

            IsRemoving = true;

            try
            {
                await _dedicatedIpService.DeleteToken(_dedicatedIpId);
                // Reached only after the delete has finished without throwing.
                await AnalyticsController.TriggerButtonClickEvent("DedicatedIPRemoveToken");
            }
            catch (Exception)
            {
                // The warning's button also calls TryCloseAsync on this dialog, which the finally
                // block closes as well.
                await _dialogManager.Show(DialogIconType.Warning, Texts.DedicatedIp_UnexpectedIssue,
                    primaryActionText: Texts.OkScreen_ButtonText_GotIt, analyticsName: "DedicatedIPUnexpectedIssue", primaryAction: () => TryCloseAsync());
            }
            finally
            {
                IsRemoving = false;
                // Runs on both success and failure, so the confirmation never stays open after an
                // attempt.
                await TryCloseAsync();
            }
        }

        /// <summary>
        /// The factory takes only the dedicated IP id; the other constructor arguments are not part
        /// of its signature.
        /// </summary>
        public delegate DedicatedIpRemovalDialogViewModel Factory(int dedicatedIpId);
    }
}
