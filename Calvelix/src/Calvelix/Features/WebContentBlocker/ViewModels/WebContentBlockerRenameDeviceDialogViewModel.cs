/*
 * Backs a dialog that renames the device used by the web content blocker. The current name seeds a
 * validated reactive property, and that property's streams decide when the save command is
 * enabled. Saving records an analytics click, sends a rename command through the mediator, then
 * closes the dialog. The property and the command's subscription are gathered in one composite
 * disposable, which Dispose releases.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Reactive.Bindings;
using Reactive.Bindings.Disposables;
using Reactive.Bindings.Extensions;
using Reactive.Bindings.TinyLinq;
using Calvelix.Common.Notifications.Dialogs.ViewModels;
using Calvelix.Common.ReactiveProperty;
using Calvelix.Domain.Analytics;
using Calvelix.Features.WebContentBlocker.Commands;
using Calvelix.Features.WebContentBlocker.Validation;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.ViewModels;
public class WebContentBlockerRenameDeviceDialogViewModel :
    DialogViewModel, IDisposable
{
    private readonly IMediator _mediator;
    private readonly CompositeDisposable _compositeDisposable = new ();

    public WebContentBlockerRenameDeviceDialogViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IMediator mediator, string deviceName) : base(eventAggregator,
        analyticsController)
    {
        _mediator = mediator;
        DeviceName = new ValidatableReactiveProperty<string>(deviceName, DeviceNameValidator.Validate).AddTo(_compositeDisposable);
        // Save is enabled only while both streams are false, meaning the trimmed text differs from
        // the original name and the validator reports no errors. With the original name "Laptop",
        // typing " Laptop " trims back to it and keeps Save disabled.
        SaveCommand = new[] {
            DeviceName.Select(a => a.Trim() == deviceName),
            DeviceName.ObserveHasErrors
        }.CombineLatestValuesAreAllFalse().ToAsyncRelayCommand(Save, _compositeDisposable);
    }

    public override Func<Task> CloseAction =>
        async () =>
        {
            AnalyticsController.TriggerButtonClickEvent("web_content_blocker_rename_device", "close").Forget();
            await base.CloseAction();
        };

    public AsyncRelayCommand SaveCommand { get; }

    public ValidatableReactiveProperty<string> DeviceName { get; }

    public void Dispose() => _compositeDisposable.Dispose();

    /// <summary>
    /// Any two instances of this type compare equal, whatever device name each holds.
    /// </summary>
    protected override bool EqualsDialog(object obj) =>
        typeof(WebContentBlockerRenameDeviceDialogViewModel) == obj.GetType();

    protected override int GetDialogHashCode() =>
        typeof(WebContentBlockerRenameDeviceDialogViewModel).GetHashCode();

    private async Task Save()
    {
        SendDeviceNameChangeAnalytics();
        await _mediator.Send(new UpdateWebContentBlockerDeviceNameCommand { DeviceName = DeviceName.Value });
        await TryCloseAsync();
    }

    private void SendDeviceNameChangeAnalytics() => 
        AnalyticsController.TriggerButtonClickEvent("web_content_blocker_rename_device", "save").Forget();
}
