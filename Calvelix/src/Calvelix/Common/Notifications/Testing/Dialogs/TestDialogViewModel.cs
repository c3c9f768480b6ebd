/*
 * Wraps a DialogModel as a dialog view model. The constructor copies the header and texts, and
 * turns each of the model's two synchronous actions into an async command that runs the action and
 * then closes the dialog. Dialog equality and hashing use only MainText and Description.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Domain.Analytics;

namespace Calvelix.Common.Notifications.Testing.Dialogs;
public class TestDialogViewModel : DialogViewModel
{
    public TestDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        DialogModel dialogModel
    ) :
        base(eventAggregator, analyticsController)
    {
        Header = dialogModel.Header;
        Description = dialogModel.Description;
        MainText = dialogModel.MainText;

        // The model's action runs before the close is requested, and TryCloseAsync is awaited, so
        // the returned task completes only after the close attempt finishes.
        PrimaryAction = async () =>
        {
            dialogModel.PrimaryAction.Item2();
            await TryCloseAsync();
        };

        PrimaryActionText = dialogModel.PrimaryAction.Item1;

        SecondaryAction = async () =>
        {
            dialogModel.SecondaryAction.Item2();
            await TryCloseAsync();
        };
        SecondaryActionText = dialogModel.SecondaryAction.Item1;
    }

    public string Header { get; }
    public string MainText { get; }
    public string Description { get; }

    public Func<Task> PrimaryAction { get; }
    public string PrimaryActionText { get; }
    public Func<Task> SecondaryAction { get; }
    public string SecondaryActionText { get; }

    /// <summary>
    /// Header and action texts are ignored, so two test dialogs with the same MainText and
    /// Description compare equal. The hash mixes in the type and the same two fields, which keeps
    /// it consistent with this equality.
    /// </summary>
    protected override bool EqualsDialog(object? obj) =>
        obj is TestDialogViewModel dialog &&
        dialog.MainText == MainText &&
        dialog.Description == Description;

    protected override int GetDialogHashCode() =>
        HashCode.Combine(typeof(TestDialogViewModel), MainText, Description);
}
