/*
 * Backs a configurable dialog with up to three answer buttons and a close button, each tied to an
 * optional callback from the caller. Each answer method sends its click event and closes the
 * dialog, then invokes its callback. A shared flag records when a non-null answer callback was
 * chosen; that blocks further answers and stops the close-button callback. Analytics events are
 * sent only when an analytics name is given. Equality looks at the icon type, message and
 * description only.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Calvelix.Dialogs.GenericDialog;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Utilities;

namespace Calvelix.Dialogs.DialogTemplate
{
    public class GenericDialogViewModel : Screen
    {
        public delegate GenericDialogViewModel Factory(DialogIconType dialogType, string header, string message, string description, string primaryActionText, string secondaryActionText, string tertiaryActionText, Action primaryAction,
            Action secondaryAction, Action tertiaryAction, Action closeButtonAction, double maxHeight, string analyticsName);

        private readonly IAnalyticsController _analyticsController;
        private readonly ICultureController _cultureController;
        private readonly Action _primaryAction;
        private readonly Action _secondaryAction;
        private readonly Action _tertiaryAction;
        private readonly Action _closeButtonAction;
        private readonly string _analyticsName;
        
        /// <summary>
        /// Becomes true only when an answer with a non-null callback is chosen; it is never reset.
        /// </summary>
        private bool _answerActionCalled;
        private FlowDirection _flowDirection;

        public GenericDialogViewModel(DialogIconType dialogType,
            string header,
            string message,
            string description,
            string primaryActionText,
            string secondaryActionText,
            string tertiaryActionText,
            Action primaryAction,
            Action secondaryAction,
            Action tertiaryAction,
            Action closeButtonAction,
            double maxHeight,
            string analyticsName,
            ICultureController cultureController,
            IAnalyticsController analyticsController = null)
        {
            _cultureController = cultureController;
            _analyticsController = analyticsController;
            
            DialogType = dialogType;
            Header = header;
            Message = message;
            Description = description;
            PrimaryActionText = primaryActionText;
            SecondaryActionText = secondaryActionText;
            TertiaryActionText = tertiaryActionText;
            _primaryAction = primaryAction;
            _secondaryAction = secondaryAction;
            _tertiaryAction = tertiaryAction;
            _closeButtonAction = closeButtonAction;
            MaxHeight = maxHeight;
            _analyticsName = analyticsName;
        }

        public double MaxHeight { get; }
        
        public DialogIconType DialogType { get; }
        
        public string Header { get; }
        
        public string Message { get;}
        
        public string Description { get; }
        
        public string PrimaryActionText { get; }
        
        public string SecondaryActionText { get; }
        
        public string TertiaryActionText { get; }

        public FlowDirection FlowDirection
        {
            get => _flowDirection;
            set => Set(ref _flowDirection, value);
        }
        
        /// <summary>
        /// The task returned by CloseActionAsync is discarded, so callers of this Action cannot
        /// await the close.
        /// </summary>
        public Action CloseAction => () => CloseActionAsync();

        public Func<Task> CloseActionAsync => async () =>
        {
            SendButtonClickInfoToAnalytics(ActionType.Close);
            await CloseAndCallCloseButtonAction();
        };

        public async Task PrimaryAction()
        {
            await CloseAndCallAction(_primaryAction, ActionType.Primary);
        }

        public async Task SecondaryAction()
        {
            await CloseAndCallAction(_secondaryAction, ActionType.Secondary);
        }

        public async Task TertiaryAction()
        {
            await CloseAndCallAction(_tertiaryAction, ActionType.Tertiary);
        }

        /// <summary>
        /// Header and button texts are ignored, so two dialogs with the same icon, message and
        /// description compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is GenericDialogViewModel vm &&
                   vm.DialogType == DialogType &&
                   vm.Message == Message &&
                   vm.Description == Description;
        }

        /// <summary>
        /// Only the fields that Equals compares are mixed in, so equal dialogs get equal hashes. A
        /// null message or description adds nothing to the hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = DialogType.ToString().GetHashCode();
            
            if (Message != null)
                hash ^= Message.GetHashCode();

            if (Description != null)
                hash ^= Description.GetHashCode();

            return hash;
        }

        protected override async Task OnActivateAsync(System.Threading.CancellationToken token)
        {
            // The flow direction is taken from the culture controller on each activation, before
            // the screen-view event is sent.
            FlowDirection = await new FlowDirectionInitializer(_cultureController).Initialize();
            
            SendScreenViewInfoToAnalytics();
        }

        /// <summary>
        /// If the chosen callback is null, the flag stays false. For example, PrimaryAction with no
        /// callback sends "Primary", closes the dialog and runs the close-button callback, and
        /// another answer can still be processed afterwards.
        /// </summary>
        private async Task CloseAndCallAction(Action action, ActionType actionType)
        {
            if (_answerActionCalled)
                return;

            SendButtonClickInfoToAnalytics(actionType);
            
            // The flag is set before closing so that CloseAndCallCloseButtonAction sees it and
            // skips the close-button callback.
            _answerActionCalled = action != null;

            await CloseAndCallCloseButtonAction();

            // The callback runs only after the close attempt has finished.
            action?.Invoke();
        }
        
        private void SendButtonClickInfoToAnalytics(ActionType actionType)
        {
            if (string.IsNullOrWhiteSpace(_analyticsName))
                return;
            
            // For a warning dialog named "CollectDiagnosticsFailure", clicking the primary button
            // sends category "Dialog|Warning" and label "CollectDiagnosticsFailure#Primary".
            _analyticsController.TriggerButtonClickEvent($"Dialog|{DialogType}",
                $"{_analyticsName}#{actionType}").Forget();
        }
        
        private void SendScreenViewInfoToAnalytics()
        {
            if (string.IsNullOrWhiteSpace(_analyticsName))
                return;
            
            _analyticsController.TriggerScreenViewEvent($"Dialog|{DialogType}", _analyticsName).Forget();
        }

        private async Task CloseAndCallCloseButtonAction()
        {
            // The close-button callback runs after the close attempt whether or not the close
            // succeeded, unless an answer callback was chosen.
            await TryCloseAsync(null);

            if (!_answerActionCalled)
                _closeButtonAction?.Invoke();
        }
    }
}
