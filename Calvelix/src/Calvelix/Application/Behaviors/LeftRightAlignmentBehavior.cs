/*
 * Arranges the visible value components inside a Grid in two columns, filling left then right, row
 * by row. On attach, a grid without columns gets a star, an Auto and a star column. AlignItems
 * runs on Loaded and again whenever a child's visibility changes. Each pass picks the visible
 * components, resizes the row collection to fit them and gives each a row, a column and a text
 * direction, so hiding one moves the later ones up.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using Calvelix.Controls.CustomComponents.ValueComponent;
using Calvelix.Utilities;

namespace Calvelix.Application.Behaviors
{
    public partial class LeftRightAlignmentBehavior : Behavior<FrameworkElement>
    {
        private const int LeftColumnIndex = 0;
        private const int RightColumnIndex = 2;

        private Grid _grid;

        protected override void OnAttached()
        {
            // Only a Grid is handled; otherwise _grid stays null, which AlignItems and OnDetaching
            // check for.
            if (AssociatedObject is not Grid grid)
            {
                return;
            }

            InitializeGrid(grid);

            grid.Loaded += OnLoaded;
            _grid = grid;
        }

        protected override void OnDetaching()
        {
            if (_grid is null)
            {
                return;
            }

            _grid.Loaded -= OnLoaded;
        }

        /// <summary>
        /// Gives a grid without columns the left and right item columns with a gap between them.
        /// </summary>
        private static void InitializeGrid(Grid grid)
        {
            // A grid with its own columns keeps them, and items are still placed in columns 0 and
            // 2.
            if (grid.ColumnDefinitions.Count > 0)
            {
                return;
            }

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            AlignItems();

            foreach (UIElement child in _grid.Children)
            {
                // A later show or hide of any child reruns the whole layout, so hidden items leave
                // no gap.
                child.IsVisibleChanged += OnChildIsVisibleChanged;
            }
        }

        private void OnChildIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AlignItems();
        }

        private void AlignItems()
        {
            if (_grid is null)
            {
                return;
            }

            // Keeps ContentControls that are a visible ValueComponent or whose Content is one;
            // other children keep their own rows and columns.
            var children = _grid.Children.OfType<ContentControl>()
                                .Where(control => control is ValueComponent valueComponent
                                                      ? valueComponent.Visibility == Visibility.Visible
                                                      : control?.Content is ValueComponent contentValueComponent && contentValueComponent.Visibility == Visibility.Visible)
                                .ToArray();

            // Two items per row, rounded up: 5 items give (4/2)+1 = 3 rows, and 0 items give
            // (-1/2)+1 = 1, because integer division truncates toward zero.
            var rowsCount = ((children.Length - 1) / 2) + 1;
            AppendOrRemoveRows(_grid, rowsCount);

            children.Select((component, index) => (Component: component, Index: index))
                    .ForEach(item => AlignComponent(item.Component, item.Index));
        }

        private static void AppendOrRemoveRows(Grid grid, int newCount)
        {
            var oldCount = grid.RowDefinitions.Count;
            if (newCount == oldCount)
            {
                return;
            }

            if (newCount > oldCount)
            {
                AppendRows(grid, newCount - oldCount);
            }

            if (newCount < oldCount)
            {
                RemoveRows(grid, oldCount - newCount);
            }
        }

        private static void AppendRows(Grid grid, int count)
        {
            for (var i = 0; i < count; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
        }

        private static void RemoveRows(Grid grid, int count)
        {
            // Removes rows from the end: with 3 rows and a count of 2, it removes indexes 1 and 2.
            var indexToRemove = Math.Max(grid.RowDefinitions.Count - count, 0);
            grid.RowDefinitions.RemoveRange(indexToRemove, count);
        }

        private static void AlignComponent(ContentControl component, int index)
        {
            // Indexes 0 and 1 share row 0, and 2 and 3 share row 1. Even indexes go left with
            // left-aligned text, odd ones go right, and the Auto middle column sits between them.
            var componentRowIndex = index / 2;
            component.SetValue(Grid.RowProperty, componentRowIndex);

            component.HorizontalAlignment = HorizontalAlignment.Stretch;
            component.Margin = new Thickness(0, 0, 0, 8);

            if (index % 2 == 0)
            {
                SetDirection(component, TextAlignment.Left);
                component.SetValue(Grid.ColumnProperty, LeftColumnIndex);
            }
            else
            {
                SetDirection(component, TextAlignment.Right);
                component.SetValue(Grid.ColumnProperty, RightColumnIndex);
            }
        }

        private static void SetDirection(ContentControl component, TextAlignment direction)
        {
            if (component is ValueComponent valueComponent)
            {
                valueComponent.Direction = direction;
            }
            else if (component?.Content is ValueComponent contentValueComponent)
            {
                contentValueComponent.Direction = direction;
            }
        }
    }
}
