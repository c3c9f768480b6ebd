/*
 * Code-behind for the Discord referral share dialog, a DialogBase subclass with an empty
 * constructor.
 */
using System.Windows;
using Calvelix.Common.Notifications.Dialogs.Views;
using Calvelix.Features.Referral.ViewModels;

namespace Calvelix.Features.Referral.Views;

public partial class ReferralShareOnDiscordDialogView : DialogBase
{
    public ReferralShareOnDiscordDialogView()
    {
    }
}
