/*
 * View model for a modal dialog. It takes its texts, size limits and up to four callbacks once at
 * construction, exposes them as read-only properties and routes button clicks to the callbacks.
 * Usual, call-to-action and most alternative clicks go through PerformAction, which records an
 * analytics event, closes the dialog and then runs the callback. TryClose runs the close-button
 * callback unless a clicked callback already ran. The two bool flags keep analytics at one event
 * per instance, and once a non-null callback has run they make later clicks return early.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Application.Languages;
using Calvelix.Utilities;
using Calvelix.Domain.Analytics;

namespace Calvelix.ModalDialogs
{
    public class ModalDialogViewModel : Screen
    {
        private readonly IAnalyticsController _analyticsController;
        private readonly Action _usualAction;
        private readonly Action _callToAction;
        private readonly Action _alternativeAction;
        private readonly Action _closeButtonAction;

        /// <summary>
        /// Set in PerformAction, and only when the chosen callback is non-null. It blocks later
        /// clicks and tells TryClose to skip _closeButtonAction.
        /// </summary>
        private bool _clicked;
        /// <summary>
        /// Latched after the first analytics event. The "exit" event that TryClose fires after a
        /// button click is therefore dropped.
        /// </summary>
        private bool _eventTriggered;

        private readonly double _maxWidth;
        private readonly double _maxHeight;
        private readonly string _dialogType;
        private readonly LocalizedString _message;
        private readonly LocalizedString _description;
        private readonly LocalizedString _extraWarningText;
        private readonly LocalizedString _usualActionText;
        private readonly LocalizedString _callToActionText;
        private readonly LocalizedString _alternativeActionText;
        private readonly bool _isCloseButtonHidden;

        /// <summary>
        /// Parsed once in the constructor from the raw changelog text.
        /// </summary>
        private readonly List<string> _changelog;

        public ModalDialogViewModel(
            IAnalyticsController analyticsController,
            string dialogType,
            LocalizedString message,
            LocalizedString description,
            LocalizedString extraWarningText,
            LocalizedString usualActionText,
            LocalizedString callToActionText,
            LocalizedString alternativeActionText,
            Action usualAction,
            Action callToAction,
            Action alternativeAction,
            Action closeButtonAction,
            double maxWidth,
            double maxHeight,
            string updateChangelog,
            bool isCloseButtonHidden)
        {
            _analyticsController = analyticsController;
            _usualAction = usualAction;
            _callToAction = callToAction;
            _alternativeAction = alternativeAction;
            _closeButtonAction = closeButtonAction;
            _maxWidth = maxWidth;
            _maxHeight = maxHeight;
            _dialogType = dialogType;
            _message = message;
            _description = description;
            _extraWarningText = extraWarningText;
            _usualActionText = usualActionText;
            _callToActionText = callToActionText;
            _alternativeActionText = alternativeActionText;
            _isCloseButtonHidden = isCloseButtonHidden;

            _changelog = UpdateChangelogToList(updateChangelog);
        }

        public double MaxWidth => _maxWidth;
        public double MaxHeight => _maxHeight;
        public string DialogType => _dialogType;
        public LocalizedString Message => _message;
        public LocalizedString Description => _description;

        public LocalizedString ExtraWarningText => _extraWarningText;

        public LocalizedString UsualActionText => _usualActionText;
        public LocalizedString CallToActionText => _callToActionText;

        public LocalizedString AlternativeActionText => _alternativeActionText;

        public bool IsCloseButtonHidden => _isCloseButtonHidden;

        public List<string> Changelog => _changelog;

        public void UsualAction()
        {
            PerformAction(_usualAction, UsualActionText);
        }

        public void CallToAction()
        {
            PerformAction(_callToAction, CallToActionText);
        }

        public void AlternativeAction()
        {
            // Installation dialogs stay open and run the alternative callback on every click,
            // since this path neither checks nor sets _clicked.
            if (DialogType == R.Installation)
            {
                PerformAlternativeActionWithoutClosing(_alternativeAction, AlternativeActionText);
            }
            else
            {
                PerformAction(_alternativeAction, AlternativeActionText);
            }
        }

        /// <summary>
        /// PerformAction sets _clicked before calling this, so closing through a button skips the
        /// close-button callback, while closing any other way runs it.
        /// </summary>
        public override void TryClose(bool? dialogResult = null)
        {
            const string action = "exit";
            TriggerEvent(action);
            base.TryClose();
            if (_clicked) return;
            _closeButtonAction?.Invoke();
        }

        public override bool Equals(object obj)
        {
            // Compares the rendered text of Message and Description, and a null on both sides
            // counts as equal.
            return obj is ModalDialogViewModel modelDialog
                   && modelDialog.Message?.ToString() == Message?.ToString()
                   && modelDialog.Description?.ToString() == Description?.ToString();
        }

        public override int GetHashCode()
        {
            // XOR of the same two strings' hashes keeps this consistent with Equals, and null
            // contributes 0.
            return (Message?.ToString()?.GetHashCode() ?? 0) ^ (Description?.ToString()?.GetHashCode() ?? 0);
        }

        private void PerformAction(Action action, LocalizedString actionText)
        {
            // The resource property name doubles as the analytics action name.
            var actionName = actionText.TextsPropertyName;

            TriggerEvent(actionName);

            if (_clicked) return;

            // Only a real callback marks the dialog as clicked. With a null callback, the TryClose
            // below still invokes _closeButtonAction.
            _clicked = action != null;
            TryClose();

            // Runs after the dialog has been closed.
            action?.Invoke();
        }

        private void PerformAlternativeActionWithoutClosing(Action action, LocalizedString actionText)
        {
            var actionName = actionText.TextsPropertyName;

            TriggerEvent(actionName);
            action?.Invoke();
        }

        [Localizable(false)]
        private void TriggerEvent(string action)
        {
            if (_eventTriggered) return;

            // The event goes under category "Dialog/{DialogType}" with a label built from the
            // texts, and the returned task is not awaited.
            _analyticsController.TriggerEvent($"Dialog/{DialogType}",
                action,
                GetModalDialogLabel()).Forget();

            _eventTriggered = true;
        }

        [Localizable(false)]
        private string GetModalDialogLabel()
        {
            // For example, a Message named "A" with no arguments and a null Description gives "A /
            // ".
            return GetModalText(Message)
                   + " / "
                   + (Description != null
                       ? GetModalText(Description)
                       : "");
        }

        [Localizable(false)]
        private string GetModalText(LocalizedString locText)
        {
            // For example, a text named "Msg" with arguments 5 and a LocalizedString named "Inner"
            // yields "Msg(5,'Inner'".
            return locText.FormatArgs.Length == 0
                ? locText.TextsPropertyName
                : locText.TextsPropertyName + '(' + String.Join(",", Stringify(locText.FormatArgs));
        }

        [Localizable(false)]
        private IEnumerable<string> Stringify(object[] arguments)
        {
            foreach (var arg in arguments)
            {
                // Nested localized arguments recurse and are wrapped in single quotes. A null
                // argument yields null, which String.Join writes as empty.
                if (arg is LocalizedString locText)
                    yield return $"'{GetModalText(locText)}'";
                else
                    yield return arg?.ToString();
            }
        }

        private static List<string> UpdateChangelogToList(string changelog)
        {
            // Verbatim strings, so this removes the two-character sequences backslash-t and
            // backslash-r rather than control characters, then splits on backslash-n. For example,
            // "Fix A\nFix B" gives two entries, empty pieces are dropped and null gives an empty
            // list.
            return changelog?
                .Replace(@"\t", "")
                .Replace(@"\r", "")
                .Split(new[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries)
                .ToList()
                ?? new List<string>();
        }
    }
}
