/*
 * Top navigation bar that shows a CurrentProgress value, which defaults to 0. Its exit button
 * calls ExitAction.
 */
using System.Windows;

namespace Calvelix.Controls.Navigation;

public partial class TopNavigationProgress
{
    public static readonly DependencyProperty CurrentProgressProperty = DependencyProperty.Register(nameof(CurrentProgress), typeof(int), typeof(TopNavigationProgress), new PropertyMetadata(0));

    public TopNavigationProgress()
    {
        InitializeComponent();
    }

    public int CurrentProgress
    {
        get => (int)GetValue(CurrentProgressProperty);
        set => SetValue(CurrentProgressProperty, value);
    }

    private void OnExitButtonClick(object sender, RoutedEventArgs e)
    {
        // If ExitAction is null, the null-conditional call skips it and the click does nothing.
        ExitAction?.Invoke();
    }
}
