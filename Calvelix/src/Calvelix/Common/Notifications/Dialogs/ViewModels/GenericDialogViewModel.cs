using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;

namespace Calvelix.Common.Notifications.Dialogs.ViewModels;

/// <summary>
/// A dialog built from a DialogModel: an icon, texts and up to three actions. Each action closes
/// the dialog and then runs; showing it sends the model's dialog analytics event.
/// </summary>
public class GenericDialogViewModel : DialogViewModel
{
    private readonly DialogModel _model;

    public GenericDialogViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, DialogModel model)
        : base(eventAggregator, analyticsController)
    {
        _model = model;
        DialogId = model.DialogId;
        // The command closes the dialog even when the action is null; Run then just skips the
        // call.
        PrimaryCommand = new AsyncRelayCommand(() => Run(model.PrimaryAction.Action));
        SecondaryCommand = new AsyncRelayCommand(() => Run(model.SecondaryAction.Action));
        TertiaryCommand = new AsyncRelayCommand(() => Run(model.TertiaryAction.Action));
    }

    public DialogIconType Type => _model.Type;
    public string? Header => _model.Header;
    public string MainText => _model.MainText;
    public string Description => _model.Description;
    public object? DialogContext => _model.DialogContext;

    public string? PrimaryActionText => _model.PrimaryAction.Text;
    public string? SecondaryActionText => _model.SecondaryAction.Text;
    public string? TertiaryActionText => _model.TertiaryAction.Text;

    public IAsyncRelayCommand PrimaryCommand { get; }
    public IAsyncRelayCommand SecondaryCommand { get; }
    public IAsyncRelayCommand TertiaryCommand { get; }

    /// <summary>
    /// Unlike the base close, which only closes, this also runs the model's CloseAction afterwards.
    /// </summary>
    public override Func<Task> CloseAction => () => Run(_model.CloseAction);

    internal override async Task ActivateAsync()
    {
        if (_model.Analytics is { } analytics)
        {
            // Fire and forget: the analytics event does not delay ActivateAction.
            AnalyticsController.TriggerDialogEvent(analytics.Label).Forget();
        }

        if (_model.ActivateAction != null)
        {
            await _model.ActivateAction();
        }
    }

    /// <summary>
    /// Two generic dialogs with the same main text and description are the same dialog, even if
    /// header, icon or actions differ.
    /// </summary>
    protected override bool EqualsDialog(object obj) =>
        obj is GenericDialogViewModel other && other._model.MainText == _model.MainText && other._model.Description == _model.Description;

    /// <summary>
    /// Includes the type so a hash matches only another generic dialog, in step with EqualsDialog.
    /// </summary>
    protected override int GetDialogHashCode() => HashCode.Combine(typeof(GenericDialogViewModel), _model.MainText, _model.Description);

    private async Task Run(Action? action)
    {
        // The close is awaited first, so the action always runs after the dialog has been asked to
        // close.
        await TryCloseAsync();
        action?.Invoke();
    }
}
