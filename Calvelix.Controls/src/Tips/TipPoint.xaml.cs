/*
 * Small pointer graphic control whose only setting is the side it points to, a Dock value that
 * defaults to Top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Calvelix.Controls.Tips
{
    public sealed partial class TipPoint : UserControl
    {
        /// <summary>
        /// As a Dock, the value is one of four sides: Left, Top, Right or Bottom.
        /// </summary>
        public static readonly DependencyProperty PointDirectionProperty = DependencyProperty.Register(nameof(PointDirection), typeof(Dock), typeof(TipPoint), new PropertyMetadata(Dock.Top));

        public Dock PointDirection
        {
            get => (Dock)GetValue(PointDirectionProperty);
            set => SetValue(PointDirectionProperty, value);
        }

        public TipPoint()
        {
            InitializeComponent();
        }
    }
}
