/*
 * Code-behind for an animation control that raises a bubbling Connected routed event whenever it
 * turns visible, and stops its start and forever storyboards whenever it is hidden. Both
 * storyboards are resolved from the control's resources in the constructor. A completion handler
 * for the start storyboard begins the forever storyboard.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Animations;

public partial class ConnectedHomeAnimation
{
    public static readonly RoutedEvent ConnectedEvent = 
        EventManager.RegisterRoutedEvent(nameof(Connected), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ConnectedHomeAnimation));

    private readonly System.Windows.Media.Animation.Storyboard _startAnimation;
    private readonly System.Windows.Media.Animation.Storyboard _foreverAnimation;
    
    public event RoutedEventHandler Connected
    {
        add => AddHandler(ConnectedEvent, value);
        remove => RemoveHandler(ConnectedEvent, value);
    }

    public ConnectedHomeAnimation()
    {
        InitializeComponent();
        // Resolving these before InitializeComponent would fail, because the keyed storyboards
        // exist only once the XAML resources are loaded; FindResource throws for an unknown key.
        _foreverAnimation = (System.Windows.Media.Animation.Storyboard)FindResource("ForeverAnimation");
        _startAnimation = (System.Windows.Media.Animation.Storyboard)FindResource("StartAnimation");
        IsVisibleChanged += VisibleChanged;
    }

    private void VisibleChanged(object component, DependencyPropertyChangedEventArgs handler)
    {
        if (IsVisible)
        {
            RaiseEvent(new RoutedEventArgs(ConnectedEvent));
            return;
        }
        StopStoryboards();
    }

    private void StartStoryboardCompleted(object sender, EventArgs e)
    {
        _foreverAnimation.Begin();
    }

    private void StopStoryboards()
    {
        _foreverAnimation.Stop();
        _startAnimation.Stop();
    }
}
