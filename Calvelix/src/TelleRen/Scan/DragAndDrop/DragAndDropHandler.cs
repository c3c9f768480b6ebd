/*
 * Manages file drag-and-drop onto the scan area. It tracks whether a drop is currently allowed
 * from the pointer position and the shared scan state. Drag enter, leave and drop are turned into
 * FileDragStarted, FileDragStopped and FileDropped messages on the event aggregator. Only drops
 * whose paths all pass validation produce the start and drop messages.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TelleRen.Scan.Messages;
using TelleRen.Scan.Models;
using Calvelix.Controls.Extensions;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using Caliburn.Micro;

namespace TelleRen.Scan.DragAndDrop;

public class DragAndDropHandler : PropertyChangedBase, IDragAndDropHandler
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ScanDataModel _scanDataModel;
    /// <summary>
    /// This starts false, so IsDropAllowed stays false until a mouse-leave event has been seen.
    /// </summary>
    private bool _isMouseOutside;

    public DragAndDropHandler(IEventAggregator eventAggregator, ScanDataModel scanDataModel)
    {
        _eventAggregator = eventAggregator;
        _scanDataModel = scanDataModel;
        // Listening to the shared model lets IsDropAllowed raise its change notification when a
        // scan starts or stops.
        _scanDataModel.PropertyChanged += ScanDataModelOnPropertyChanged;
    }

    public bool IsDropAllowed => _isMouseOutside && !_scanDataModel.IsScanInProgress;

    public async Task OnDragEnter(DragEventArgs args)
    {
        var dropResult = GetDropPaths(args);
        // Invalid or missing paths publish nothing, so no drag-started message is sent for them.
        if (!dropResult.HasValue) return;

        await _eventAggregator.PublishOnUIThreadAsync(new FileDragStarted());
    }

    public async Task OnDragLeave(DragEventArgs args)
    {
        // This is published on every drag leave, with no path check.
        await _eventAggregator.PublishOnUIThreadAsync(new FileDragStopped());
    }
    
    public async Task OnDrop(DragEventArgs args)
    {
        var dropResult = GetDropPaths(args);
        if (!dropResult.HasValue) return;

        await _eventAggregator.PublishOnUIThreadAsync(new FileDropped
        {
            Paths = dropResult.Value
        });
    }

    public void OnMouseEnter(MouseEventArgs obj)
    {
        _isMouseOutside = false;
        NotifyAllowDropChanged();
    }

    public void OnMouseLeave(MouseEventArgs obj)
    {
        _isMouseOutside = true;
        NotifyAllowDropChanged();
    }
    
    private void ScanDataModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ScanDataModel.IsScanInProgress))
        {
            NotifyAllowDropChanged();
        }
    }

    private static Option<string[]> GetDropPaths(DragEventArgs args)
    {
        var dropPaths = args.ExtractDragAndDropPaths();
        // Every path must have an extension or be a directory; one file without an extension
        // rejects the whole drop. Null paths fail, but an empty array passes because All is true
        // on an empty sequence.
        bool areAllPathsValid = dropPaths?.All(p => Path.HasExtension(p) || PathExtensions.IsDirectory(p)) == true;

        if (!areAllPathsValid)
        {
            return Option<string[]>.None;
        }
        
        return dropPaths;
    }
    
    private void NotifyAllowDropChanged()
    {
        NotifyOfPropertyChange(nameof(IsDropAllowed));
    }
}
