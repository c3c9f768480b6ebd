/*
 * Code-behind for an animation control that ties one storyboard to visibility. The storyboard is
 * fetched by key from its resources after the XAML loads, begun each time the control becomes
 * visible, and stopped each time it is hidden.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Animations;

public partial class CalvelixConnectingAnimation
{
    private readonly System.Windows.Media.Animation.Storyboard _connectingAnimation;

    public CalvelixConnectingAnimation()
    {
        InitializeComponent();
        _connectingAnimation = (System.Windows.Media.Animation.Storyboard)FindResource("ConnectingAnimation");
        IsVisibleChanged += VisibleChanged;
    }
    private void VisibleChanged(object component, DependencyPropertyChangedEventArgs handler)
    {
        if (IsVisible)
        {
            _connectingAnimation.Begin();
            return;
        }
        _connectingAnimation.Stop();
    }
}
