/*
 * Icon control with a PointDirection dependency property that defaults to Top. It also keeps the
 * rotation center of its XAML-named Rotation element at the middle of the control whenever its
 * rendered height changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons
{
    /// <summary>
    /// Interaction logic for ThumbIcon.xaml
    /// </summary>
    public partial class ThumbIcon : UserControl
    {
        public static readonly DependencyProperty PointDirectionProperty = DependencyProperty.Register(
            "PointDirection", typeof(Dock), typeof(ThumbIcon), new PropertyMetadata(Dock.Top));

        public ThumbIcon()
        {
            InitializeComponent();
        }

        public Dock PointDirection
        {
            get => (Dock)GetValue(PointDirectionProperty);
            set => SetValue(PointDirectionProperty, value);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only changes to the rendered height matter here, so every other property change
            // returns early after the base handling.
            if (e.Property != ActualHeightProperty)
            {
                return;
            }

            // Both center coordinates use half the height. For example, a height of 24 puts the
            // center at (12, 12), which is the middle of the icon when it is as wide as it is
            // tall.
            var center = ActualHeight / 2;
            Rotation.CenterX = center;
            Rotation.CenterY = center;
        }
    }
}
