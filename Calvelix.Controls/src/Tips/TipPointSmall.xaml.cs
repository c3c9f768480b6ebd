/*
 * Small pointer graphic control exposing a single integer rotation angle that defaults to 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Calvelix.Controls.Tips
{
    public partial class TipPointSmall : UserControl
    {
        /// <summary>
        /// Registered as int, so SetValue rejects values of other types such as a double, and
        /// fractional angles cannot be stored.
        /// </summary>
        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register(nameof(RotateAngle), typeof(int), typeof(TipPointSmall), new PropertyMetadata(0));

        public int RotateAngle
        {
            get => (int)GetValue(RotateAngleProperty);
            set => SetValue(RotateAngleProperty, value);
        }

        public TipPointSmall()
        {
            InitializeComponent();
        }
    }
}
