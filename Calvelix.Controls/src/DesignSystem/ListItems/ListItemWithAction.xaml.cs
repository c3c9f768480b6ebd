/*
 * Extends ListItemBase with a ClickAction dependency property holding an Action delegate, and
 * loads its XAML markup in the constructor.
 */
using System;
using System.Windows;

namespace Calvelix.Controls.DesignSystem.ListItems
{
    public partial class ListItemWithAction : ListItemBase
    {
        public ListItemWithAction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so ClickAction stays null until assigned.
        /// </summary>
        public static readonly DependencyProperty ClickActionProperty = DependencyProperty.Register(
            "ClickAction", typeof(Action), typeof(ListItemWithAction));

        public Action ClickAction
        {
            get => (Action)GetValue(ClickActionProperty);
            set => SetValue(ClickActionProperty, value);
        }
    }
}
