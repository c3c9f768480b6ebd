/*
 * Immutable positional record holding a DialogWindow; two instances are equal when their
 * DialogWindow values are equal.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Common.Notifications.Analytics;
using Calvelix.Common.Notifications.Dialogs.Managers.Models;
using Calvelix.Common.Notifications.Dialogs.Models;

namespace Calvelix.Common.Notifications.Dialogs.Messages;

public record DialogOpened(DialogWindow DialogWindow);
