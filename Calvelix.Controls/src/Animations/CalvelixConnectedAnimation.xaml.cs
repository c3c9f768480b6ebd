/*
 * Code-behind for an animation control that raises a bubbling Connected routed event each time it
 * becomes visible, and stops both of its storyboards each time it is hidden. The two storyboards
 * are looked up by key from the control's resources once, in the constructor. A start-storyboard
 * completion handler begins the looping storyboard when it is called.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Animations;

public partial class CalvelixConnectedAnimation
{
    public static readonly RoutedEvent ConnectedEvent = 
        EventManager.RegisterRoutedEvent(nameof(Connected), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CalvelixConnectedAnimation));

    private readonly System.Windows.Media.Animation.Storyboard _startAnimation;
    private readonly System.Windows.Media.Animation.Storyboard _foreverAnimation;
    
    public event RoutedEventHandler Connected
    {
        add => AddHandler(ConnectedEvent, value);
        remove => RemoveHandler(ConnectedEvent, value);
    }

    public CalvelixConnectedAnimation()
    {
        InitializeComponent();
        // The lookups must follow InitializeComponent because the keyed storyboards come from the
        // loaded XAML resources, and FindResource throws if a key is missing.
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
