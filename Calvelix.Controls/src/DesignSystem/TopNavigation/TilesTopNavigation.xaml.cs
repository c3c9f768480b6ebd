/*
 * Step strip control that holds a sequence of titled steps and an inverted-look flag. It derives
 * from SteppableControl rather than TopNavigationBase, so it has none of the title, badge, command
 * or action properties that the other bars share. It declares its own IsInverted for that reason.
 */
using System.Collections.Generic;
using System.Windows;
using Calvelix.Controls.DesignSystem.TopNavigation.Models;

namespace Calvelix.Controls.DesignSystem.TopNavigation
{
    public partial class TilesTopNavigation : Calvelix.Controls.Navigation.SteppableControl
    {
        /// <summary>
        /// No default is given, so Steps is null until assigned; replacing items inside an existing
        /// collection does not change this property's value.
        /// </summary>
        public static readonly DependencyProperty StepsProperty = DependencyProperty.Register(
            nameof(Steps), typeof(IEnumerable<StepWithTitle>), typeof(TilesTopNavigation));

        /// <summary>
        /// Declared separately from TopNavigationBase.IsInverted, which this class does not
        /// inherit.
        /// </summary>
        public static readonly DependencyProperty IsInvertedProperty = DependencyProperty.Register(
            nameof(IsInverted), typeof(bool), typeof(TilesTopNavigation), new PropertyMetadata(false));

        public IEnumerable<StepWithTitle> Steps
        {
            get => (IEnumerable<StepWithTitle>)GetValue(StepsProperty);
            set => SetValue(StepsProperty, value);
        }

        public bool IsInverted
        {
            get => (bool)GetValue(IsInvertedProperty);
            set => SetValue(IsInvertedProperty, value);
        }

        public TilesTopNavigation()
        {
            InitializeComponent();
        }
    }
}
