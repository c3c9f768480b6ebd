/*
 * Button that copies the regular list item Title attached to itself to the clipboard, then raises
 * CopyButtonClicked. The copy runs through DefaultCopyCommand, which the Loaded handler installs
 * as Command only when no command is assigned. Supplying your own Command therefore replaces the
 * copy, and the event is not raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using NLog;
using Calvelix.Controls.DesignSystem.ListItems.Properties;

namespace Calvelix.Controls.DesignSystem.ListItems.ListItemRegular;

public class ListItemRegularCopyButton : Button
{
    public static readonly DependencyProperty IsCopyButtonAlwaysVisibleProperty;
    private static readonly Logger _logger;

    public ICommand DefaultCopyCommand { get; }

    public event EventHandler? CopyButtonClicked;

    static ListItemRegularCopyButton()
    {
        _logger = LogManager.GetCurrentClassLogger();
        // Default false.
        IsCopyButtonAlwaysVisibleProperty = DependencyProperty.Register(nameof(IsCopyButtonAlwaysVisible), typeof(bool), typeof(ListItemRegularCopyButton), new PropertyMetadata(false));
    }

    public ListItemRegularCopyButton()
    {
        DefaultCopyCommand = new CommunityToolkit.Mvvm.Input.RelayCommand(CopyText);
        Loaded += ListItemRegularCopyButton_Loaded;
    }

    public bool IsCopyButtonAlwaysVisible
    {
        get => (bool)GetValue(IsCopyButtonAlwaysVisibleProperty);
        set => SetValue(IsCopyButtonAlwaysVisibleProperty, value);
    }

    private void CopyText()
    {
        try
        {
            // Title is read from this button, not from a parent item, because the attached
            // property does not inherit; a null title or a clipboard held by another process
            // throws here and is only logged.
            Clipboard.SetText(ListItemRegularProperties.GetTitle(this));
        }
        catch (Exception exception)
        {
            _logger.Error(exception);
        }

        // Raised after every copy attempt, whether or not it succeeded, with null event args.
        CopyButtonClicked?.Invoke(this, null);
    }

    private void ListItemRegularCopyButton_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire more than once, and this check keeps any command assigned earlier in
        // XAML or code.
        if (Command == null)
        {
            Command = DefaultCopyCommand;
        }
    }
}
