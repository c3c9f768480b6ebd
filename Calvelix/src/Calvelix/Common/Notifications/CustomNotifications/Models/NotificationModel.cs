/*
 * Describes a notification's type, category and texts, plus up to three labelled actions with
 * click callbacks. It also carries close and activate callbacks, optional analytics for when it is
 * shown, and an arbitrary context object.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Common.Notifications.CustomNotifications.Models
{
    public record NotificationModel
    {
        public required NotificationType Type { get; init; }
        public required NotificationCategoryType CategoryType { get; init; }
        public required string Description { get; init; }
        public required string MainText { get; init; }
        /// <summary>
        /// An action that is never set keeps the tuple default, with a null text and a null
        /// callback.
        /// </summary>
        public (string Text, Action ClickAction) PrimaryAction { get; init; }
        public (string Text, Action ClickAction) SecondaryAction { get; init; }
        public (string Text, Action ClickAction) TertiaryAction { get; init; }
        /// <summary>
        /// This is the only settable property, so it can change after construction; all the others
        /// are init-only.
        /// </summary>
        public bool IsSuggestToTurnOffFeatureEnabled { get; set; }
        public Action CloseAction { get; init; }
        public Func<Task> ActivateAction { get; init; }
        public AnalyticsModel? ShownAnalyticsModel { get; init; }
        public object? NotificationContext { get; init; }
    }
}
