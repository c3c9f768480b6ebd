/*
 * Shows an update-available dialog built from a changelog model. The constructor splits the
 * changelog text into an optional introduction and a list of entries, formats the localized
 * version text and stores the release stage. The Update, RemindLater and OpenChangelog buttons
 * each run their own action (update manager call or browser message), then send a button-click
 * analytics event and close the dialog. Closing through CloseAction takes the remind-later path.
 * Equality and hash code depend only on the type, so any two changelog dialogs compare as equal.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Common.Updates.Managers;
using Calvelix.Dialogs.ChangeLog.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Dialogs.GenericDialog;
using Calvelix.Utilities;
using Calvelix.Utilities.AppVersion.Models;

#endregion

namespace Calvelix.Dialogs.ChangeLog
{
    public class ChangelogDialogViewModel : DialogViewModel
    {
        private const string AnalyticsLabel = "UpdateNow";
        /// <summary>
        /// Built once per process as "Dialog|" followed by the enum name of DialogIconType.Info,
        /// and shared by the screen-view and button-click events.
        /// </summary>
        private static readonly string _analyticsAction = $"Dialog|{DialogIconType.Info}";
        private readonly IEventAggregator _eventAggregator;
        private readonly IAppUpdateManager _appUpdateManager;

        public ChangelogDialogViewModel(
            ChangelogDialogModel data,
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IAppUpdateManager appUpdateManager
        ) : base(eventAggregator, analyticsController)
        {
            _eventAggregator = eventAggregator;
            _appUpdateManager = appUpdateManager;

            SetUpdateText(data.Changelog);
            SetVersionNumber(data.Version);
            ReleaseStage = data.ReleaseStage;
        }

        public List<string> Changelog { get; private set; }

        public string Introduction { get; private set; }

        public string VersionNumber { get; private set; }

        public ReleaseStage ReleaseStage { get; private set; }

        /// <summary>
        /// Dismissing the dialog counts as "remind later", but is logged with ActionType.Close
        /// rather than Secondary.
        /// </summary>
        public override Func<Task> CloseAction => async () => 
            await RemindLater(ActionType.Close);

        /// <summary>
        /// The update is awaited before analytics and closing, so if it throws, no click event is
        /// sent and the dialog stays open.
        /// </summary>
        public async Task Update()
        {
            await _appUpdateManager.Update();
            SendButtonClickInfoToAnalytics(ActionType.Primary);
            await TryCloseAsync();
        }

        public async Task RemindLater() => 
            await RemindLater(ActionType.Secondary);

        private async Task RemindLater(ActionType actionType)
        {
            await _appUpdateManager.RemindLater();
            SendButtonClickInfoToAnalytics(actionType);
            await TryCloseAsync();
        }

        public async Task OpenChangelog()
        {
            await _eventAggregator.PublishOnUIThreadAsync(
                new ShowBrowserMessage(_appUpdateManager.GetChangeLogUrl(), false)
            );

            SendButtonClickInfoToAnalytics(ActionType.Tertiary);
            await TryCloseAsync();
        }

        /// <summary>
        /// Any other instance of exactly this type is equal, whatever its changelog or version.
        /// </summary>
        protected override bool EqualsDialog(object obj) => obj.GetType() == typeof(ChangelogDialogViewModel);

        protected override int GetDialogHashCode() => typeof(ChangelogDialogViewModel).GetHashCode();

        internal override async Task ActivateAsync()
        {
            await base.ActivateAsync();
            // The screen-view event is started but not awaited, so activation does not wait on
            // analytics.
            AnalyticsController.TriggerScreenViewEvent(_analyticsAction, AnalyticsLabel).Forget();
        }

        private void SetUpdateText(string changelog)
        {
            (var changelogParsed, var introduction) = ParseChangelog(changelog);
            Changelog = changelogParsed;
            Introduction = introduction;
        }

        /// <summary>
        /// The version string is the argument of the localized "new version" resource text.
        /// </summary>
        private void SetVersionNumber(string version) => 
            VersionNumber = new LocalizedString(nameof(Texts.MyAccountScreen_NewVersionText), version).ToString();

        /// <summary>
        /// Example: "Intro\n* Fix A\n* Fix B" loses its newlines and becomes "Intro* Fix A* Fix B".
        /// Splitting on "* " gives ["Intro", "Fix A", "Fix B"], so the introduction is "Intro" and
        /// the list is ["Fix A", "Fix B"].
        /// </summary>
        private static (List<string> changelogParsed, string introduction) ParseChangelog(string changelog)
        {
            if (string.IsNullOrEmpty(changelog))
            {
                return (new List<string>(), null);
            }

            // A leading "*" means the text opens with an entry, so every split piece is a list
            // item and there is no introduction.
            var introductionNotProvided = changelog.StartsWith("*", StringComparison.Ordinal);
            // Double spaces and newlines are removed before splitting, so each entry's text runs
            // straight up to the next "* " marker.
            var allChangelog = changelog
                .Replace("  ", "")
                .Replace("\n", "")
                .Split(new [] { "* " }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();

            if (introductionNotProvided || allChangelog.Count == 0)
            {
                return (allChangelog, null);
            }

            // The split produced at least one entry here (an empty result, for example from a
            // text of only newlines, returns above), and the first one is the introduction.
            var introduction = allChangelog.FirstOrDefault();
            allChangelog.RemoveAt(0);

            return (allChangelog, introduction);
        }

        /// <summary>
        /// The label joins the base label and the action, for example "UpdateNow#Primary".
        /// </summary>
        private void SendButtonClickInfoToAnalytics(ActionType actionType) => 
            AnalyticsController.TriggerButtonClickEvent(_analyticsAction, $"{AnalyticsLabel}#{actionType}").Forget();
    }
}
