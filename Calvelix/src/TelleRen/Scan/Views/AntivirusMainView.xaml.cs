using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TelleRen.Scan.DragAndDrop;
using TelleRen.Scan.ViewModels;

namespace TelleRen.Scan.Views;

public partial class AntivirusMainView : UserControl
{
    public AntivirusMainView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The drag-and-drop handler's methods take the event arguments, which the naming conventions
    /// cannot pass.
    /// </summary>
    private DragAndDropHandler? Handler => (DataContext as AntivirusMainViewModel)?.DragAndDropHandler as DragAndDropHandler;

    /// <summary>
    /// WPF handlers return void, so async void is used here. Handler is null unless DataContext is
    /// an AntivirusMainViewModel with a concrete DragAndDropHandler, and then the event is ignored.
    /// </summary>
    private async void OnDragEnter(object sender, DragEventArgs e)
    {
        if (Handler is { } handler)
        {
            await handler.OnDragEnter(e);
        }
    }

    private async void OnDragLeave(object sender, DragEventArgs e)
    {
        if (Handler is { } handler)
        {
            await handler.OnDragLeave(e);
        }
    }

    private async void OnDrop(object sender, DragEventArgs e)
    {
        if (Handler is { } handler)
        {
            await handler.OnDrop(e);
        }
    }

    /// <summary>
    /// The mouse handlers run synchronously and do nothing without a handler.
    /// </summary>
    private void OnMouseEnter(object sender, MouseEventArgs e) => Handler?.OnMouseEnter(e);

    private void OnMouseLeave(object sender, MouseEventArgs e) => Handler?.OnMouseLeave(e);
}
