/*
 * Positions an onboarding tip over the shell. It finds the element marked as the target for the
 * current position and the element marked as that target's parent, then sets this control's
 * alignment, width and margin so the tip sits above, below or left of the target. It binds once to
 * the first OverlayOnboardingViewModel DataContext and reacts to that view model's events.
 * Activation stores the position and side and places the tip; a window resize places it again;
 * visibility changes show or collapse it; window activation retries until a visible target exists.
 * When no usable target is found, the tip is closed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Polly;
using Calvelix.Application.Behaviors;
using Calvelix.Controls.Extensions;
using Calvelix.OverlayOnboarding.Enums;
using Calvelix.OverlayOnboarding.Mapping;

namespace Calvelix.OverlayOnboarding.UI.Base
{
    public partial class OverlayOnboardingView : UserControl
    {
        /// <summary>
        /// Gap in device-independent pixels on each side of the tip; the tip's width is reduced by
        /// twice this value.
        /// </summary>
        private const int TipMargin = 8;
        /// <summary>
        /// Together with the next value, SetPosition makes up to 5 extra attempts 50 ms apart,
        /// roughly 250 ms of waiting beyond the first try.
        /// </summary>
        private const int RetryCount = 5;
        private const int RetryIntervalMilliseconds = 50;

        private FrameworkElement _target;
        private OverlayOnboardingPosition _tipPosition;
        private Dock _tipPositionRelativeToTarget;
        /// <summary>
        /// Set after a successful placement. Once it is true, window activation no longer triggers
        /// placement, but resize, activation of a new item and target resize still do.
        /// </summary>
        private bool _isPlaced;
        private OverlayOnboardingViewModel _viewModel;

        public OverlayOnboardingView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is not OverlayOnboardingViewModel viewModel)
            {
                return;
            }

            _viewModel = viewModel;
            _viewModel.ItemActivated += OnOverlayOnboardingItemActivated;
            _viewModel.WindowSizeChanged += OnWindowSizeChanged;
            _viewModel.ItemVisibilityChanged += OnItemVisibilityChanged;
            _viewModel.WindowActivated += OnWindowActivated;
            // Unsubscribing here means only the first matching view model gets wired, so later
            // DataContext changes cannot attach duplicate handlers.
            DataContextChanged -= OnDataContextChanged;
        }

        private void OnItemVisibilityChanged(bool isVisible)
        {
            SetVisibility(isVisible);
        }

        private void OnWindowActivated(bool isActivated)
        {
            // Placement is retried only for the first activation of the aimed tab. Deactivation,
            // which arrives with false when another tab is selected, is ignored.
            if (_isPlaced || !isActivated)
            {
                return;
            }
            SetPosition();
        }

        private void OnWindowSizeChanged()
        {
            // Reuses the position stored by the last activation. Before any activation this is the
            // enum's default value.
            PlaceTheItem(_tipPosition);
        }

        private void OnOverlayOnboardingItemActivated(OverlayOnboardingPosition tipPosition, Dock tipPositionRelativeToTarget)
        {
            _tipPosition = tipPosition;
            _tipPositionRelativeToTarget = tipPositionRelativeToTarget;
            PlaceTheItem(_tipPosition);
        }

        private async void PlaceTheItem(OverlayOnboardingPosition targetPosition)
        {
            // A collapsed tip or a missing active tip leaves nothing to place.
            if (Visibility == Visibility.Collapsed || _viewModel.ActiveItem is null)
            {
                return;
            }

            Grid shellViewGrid = GetParentGridOfShellView();

            if (shellViewGrid is null)
            {
                return;
            }

            (FrameworkElement target, FrameworkElement parent) = GetTargetAndItsParent(targetPosition, shellViewGrid);

            // If the target is missing, has no marked parent or is hidden, the tip is closed
            // rather than left floating at a stale spot.
            if (target is null || parent is null || !target.IsVisible)
            {
                await _viewModel.ActiveItem.TryCloseAsync();
                return;
            }

            _target = target;
            // Subscribing here makes the tip follow the target when it resizes. The handler
            // detaches itself before placing again, and that new placement attaches it anew.
            _target.SizeChanged += TargetSizeChanged;

            Point targetPositionRelativeToParent = GetElementPosition(_target, shellViewGrid);
            Point parentPositionRelativeToParent = GetElementPosition(parent, shellViewGrid);

            // A target whose top lies within its own height of the shell top is treated as not
            // placeable. For example, a 40-high target at Y=30 closes the tip, while the same
            // target at Y=40 is placed.
            if (targetPositionRelativeToParent.Y < _target.ActualHeight)
            {
                await _viewModel.ActiveItem.TryCloseAsync();
                return;
            }

            // Any other side, such as Dock.Right, leaves the current layout unchanged and does not
            // set _isPlaced.
            switch (_tipPositionRelativeToTarget)
            {
                case Dock.Top:
                    PlaceAboveElement(targetPositionRelativeToParent, parentPositionRelativeToParent, parent.ActualWidth,
                        shellViewGrid.ActualHeight);
                    _isPlaced = true;
                    break;
                case Dock.Bottom:
                    PlaceUnderElement(targetPositionRelativeToParent, parentPositionRelativeToParent, parent.ActualWidth,
                        _target.ActualHeight);
                    _isPlaced = true;
                    break;
                case Dock.Left:
                    PlaceOnElementLeft(targetPositionRelativeToParent, parentPositionRelativeToParent, parent.ActualWidth);
                    _isPlaced = true;
                    break;
            }
        }

        private void TargetSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _target.SizeChanged -= TargetSizeChanged;
            PlaceTheItem(_tipPosition);
        }

        private Grid GetParentGridOfShellView()
        {
            if (Parent is not ContentControl)
            {
                return null;
            }

            // The shell grid is expected to be the grandparent: this view sits in a ContentControl
            // whose parent is the Grid. Any other layout yields null, and placement stops.
            return ((FrameworkElement)Parent).Parent as Grid;
        }

        private static Point GetElementPosition(Visual element, Visual shell)
        {
            // Maps the element's top-left origin into shell coordinates, giving its offset from
            // the shell grid's top-left corner.
            return element.TransformToVisual(shell).Transform(new Point(0, 0));
        }

        private static (FrameworkElement target, FrameworkElement parent) GetTargetAndItsParent(OverlayOnboardingPosition position,
            DependencyObject rootElement)
        {
            var visualChildren = new List<FrameworkElement>();
            rootElement.FindChildrenOfType(visualChildren);
            FrameworkElement target = null;
            FrameworkElement parent = null;
            // An element that matches the target is never also checked as the parent. The loop
            // breaks only when it reaches an element that matches neither and both have been
            // found, so a later match before that point replaces an earlier one.
            foreach (FrameworkElement visualChild in visualChildren)
            {
                if (ElementIsTarget(visualChild, position))
                {
                    target = visualChild;
                    continue;
                }

                if (ElementIsTargetParent(visualChild, position))
                {
                    parent = visualChild;
                    continue;
                }

                if (target != null && parent != null)
                {
                    break;
                }
            }

            return (target, parent);
        }

        private static bool ElementIsTarget(DependencyObject element, OverlayOnboardingPosition position) =>
            OnboardingTargetBehavior.GetPosition(element) == position;

        /// <summary>
        /// The parent is matched by the key that the map gives for this position, not by the
        /// position value itself.
        /// </summary>
        private static bool ElementIsTargetParent(DependencyObject element, OverlayOnboardingPosition position) =>
            OnboardingParentBehavior.GetParent(element) == OverlayOnboardingPositionMap.Variations[position];

        private void PlaceUnderElement(Point targetPosition, Point parentPosition, double elementWidth, double targetHeight)
        {
            // Starts the tip at the target's bottom edge. Example: a parent at X=100 and 300 wide,
            // with the target at Y=200 and 40 high, gives margin left 108, top 240 and width 284.
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Width = GetTipWidthWithoutMargin(elementWidth);
            Margin = new Thickness(
                parentPosition.X + TipMargin,
                targetPosition.Y + targetHeight,
                TipMargin,
                0);
        }

        private void PlaceAboveElement(Point targetPosition, Point parentPosition, double elementWidth, double parentHeight)
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            // Bottom alignment with a bottom margin of grid height minus target Y puts the tip's
            // bottom edge on the target's top edge. For example, an 800-high grid and a target at
            // Y=200 give a bottom margin of 600.
            VerticalAlignment = VerticalAlignment.Bottom;
            Width = GetTipWidthWithoutMargin(elementWidth);
            Margin = new Thickness(
                parentPosition.X + TipMargin,
                0,
                TipMargin,
                parentHeight - targetPosition.Y);
        }

        private void PlaceOnElementLeft(Point targetPosition, Point parentPosition, double elementWidth)
        {
            // Uses the same left offset and width as the other placements, but aligns the tip's
            // top with the target's top.
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Width = GetTipWidthWithoutMargin(elementWidth);
            Margin = new Thickness(
                parentPosition.X + TipMargin,
                targetPosition.Y,
                0,
                0);
        }

        private void SetVisibility(bool isVisible) => Visibility = MapBoolToVisibility(isVisible);

        private async void SetPosition()
        {
            Grid shellViewGrid = GetParentGridOfShellView();

            if (shellViewGrid is null)
            {
                return;
            }

            // A false result counts as failure, so the check is retried up to RetryCount times
            // with a fixed wait. If every attempt fails, ExecuteAsync returns false.
            static IAsyncPolicy<bool> CreateRetryPolicy() => Policy.HandleResult<bool>(false)
                .WaitAndRetryAsync(RetryCount, _ => TimeSpan.FromMilliseconds(RetryIntervalMilliseconds));

            bool succeeded = await CreateRetryPolicy().ExecuteAsync(() => ValidateAndGetTargetAsync(shellViewGrid));

            if (succeeded)
            {
                // PlaceTheItem checks the target again itself, because the tree may change between
                // this check and the placement.
                PlaceTheItem(_tipPosition);
            }
        }

        private Task<bool> ValidateAndGetTargetAsync(Grid shellViewGrid)
        {
            (FrameworkElement target, FrameworkElement parent) = System.Windows.Application.Current.Dispatcher
                .Invoke(() => GetTargetAndItsParent(_tipPosition, shellViewGrid));

            return Task.FromResult(target is not null && parent is not null && target.IsVisible);
        }

        private static Visibility MapBoolToVisibility(bool isVisible) => isVisible ? Visibility.Visible : Visibility.Collapsed;

        private static double GetTipWidthWithoutMargin(double elementWidth)
        {
            // Example: a 300-wide element gives 284. A 10-wide element would give -6, which is
            // clamped to 0.
            double tipWidthWithoutMargin = elementWidth - TipMargin * 2;
            return tipWidthWithoutMargin > 0 ? tipWidthWithoutMargin : 0d;
        }
    }
}
