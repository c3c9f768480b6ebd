/*
 * One application in the split-tunneling list, with its name, path and selection flag. An
 * AsyncIconLoader created for the path fetches the icon. When the loader raises IconChanged, a
 * change notification for ApplicationIcon makes bindings read the getter again, and the getter
 * converts the loader's current icon.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using Calvelix.Application.Icons;

namespace Calvelix.Features.SplitTunneling.Models;

public class UserApplicationModel : PropertyChangedBase
{
    private readonly AsyncIconLoader _iconLoader;
    private BitmapSource? _bitmapSource;
    private bool _isSelected;

    public UserApplicationModel(string? applicationName, string? applicationPath, bool isSelected)
    {
        ApplicationName = applicationName;
        ApplicationPath = applicationPath;
        _isSelected = isSelected;
        // The loader is built from the path given here, which may be null.
        _iconLoader = new AsyncIconLoader(applicationPath);
        _iconLoader.IconChanged += OnIconChanged;
    }

    public string? ApplicationName { get; }

    public string? ApplicationPath { get; }

    public bool IsSelected
    {
        get => _isSelected;
        set => Set(ref _isSelected, value);
    }

    public BitmapSource? ApplicationIcon
    {
        get
        {
            // Converts the icon again on every read, overwriting the stored bitmap each time.
            _bitmapSource = IconProvider.GetBitmapSource(_iconLoader.FileIcon);
            return _bitmapSource;
        }
    }
    
    public void SetIsSelected(bool value) => IsSelected = value;

    /// <summary>
    /// Flips the current value through the setter, so bindings are notified.
    /// </summary>
    public void ToggleIsSelected() => IsSelected = !_isSelected;

    private void OnIconChanged(object? sender, Icon? e)
    {
        NotifyOfPropertyChange(() => ApplicationIcon);
    }
}
