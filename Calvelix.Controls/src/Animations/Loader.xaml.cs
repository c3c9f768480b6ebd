/*
 * Keeps a rotation transform centred by moving its pivot to half the control's Height whenever
 * Height changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Animations;

public partial class Loader
{
    public Loader()
    {
        InitializeComponent();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property != HeightProperty) return;

        // For example, Height 40 puts the pivot at (20, 20); X also uses Height, so the pivot is
        // centred only on a square control.
        var rotationCenter = Height / 2;

        Rotation.CenterX = rotationCenter;
        Rotation.CenterY = rotationCenter;
    }
}
