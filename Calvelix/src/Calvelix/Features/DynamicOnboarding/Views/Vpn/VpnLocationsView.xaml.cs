/*
 * Positions an onboarding overlay and pointer tip around the VPN locations list when the view
 * loads or when the view model reports a window resize. Each placement finds the marked list
 * element, stretches the overlay over the whole view, cuts out the list's rectangle and its lower
 * half, and docks the tip beside the list. While the overlay is shown, the location tabs and the
 * main window's sidebar stop receiving hits. Those areas are restored on unload. If the list can't
 * be found or placement throws, the tip is centred and points down, and a started connection
 * collapses both overlay and tip.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Calvelix.Application.Behaviors.MarkedElement;
using Calvelix.Features.DynamicOnboarding.Helpers;
using Calvelix.Features.DynamicOnboarding.ViewModels.Vpn;
using Calvelix.Controls.CustomComponents.DynamicOverlay;
using Calvelix.Controls.DesignSystem.ToolTip;
using NLog;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace Calvelix.Features.DynamicOnboarding.Views.Vpn;

public partial class VpnLocationsView
{
    private const MarkedElement HighlightedElementIdentifier = MarkedElement.LocationsList;
    private const MarkedElement LocationTabsIdentifier = MarkedElement.LocationTabs;
    private const MarkedElement SideBarIdentifier = MarkedElement.SideBar;
    private const MarkedElement VpnDashboardIdentifier = MarkedElement.VpnDashboard;
    private const double TipMargin = 8.0;
    private static readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Elements whose hit testing was switched off, so OnUnloaded can turn it back on; each
    /// successful placement appends to it again.
    /// </summary>
    private readonly List<UIElement> _unclickableAreas = new();

    public VpnLocationsView()
    {
        InitializeComponent();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        DataContextChanged += OnDataContextChanged;
    }

    /// <summary>
    /// Subscribes only for the first DataContext that is a VpnLocationsViewModel, then detaches
    /// itself; contexts of other types before it are skipped.
    /// </summary>
    private void OnDataContextChanged(object? _, DependencyPropertyChangedEventArgs __)
    {
        if (DataContext is not VpnLocationsViewModel viewModel)
        {
            return;
        }

        viewModel.WindowSizeChanged += OnWindowSizeChanged;
        viewModel.ConnectionStarted += OnConnectionStarted;

        DataContextChanged -= OnDataContextChanged;
    }

    private void OnWindowSizeChanged(object? sender, EventArgs e) => PlaceScreenElements();

    private void OnConnectionStarted(object? sender, EventArgs e) => HideOverlay();

    private void OnLoaded(object? sender, RoutedEventArgs e) => PlaceScreenElements();

    private void OnUnloaded(object? sender, RoutedEventArgs e)
    {
        // Unsubscribes from whatever DataContext is current at unload time, then restores hit
        // testing on every recorded element.
        UnSubscribe();
        EnableDisabledAreas();
    }

    private void UnSubscribe()
    {
        if (DataContext is not VpnLocationsViewModel viewModel)
        {
            return;
        }

        viewModel.WindowSizeChanged -= OnWindowSizeChanged;
        viewModel.ConnectionStarted -= OnConnectionStarted;
    }

    /// <summary>
    /// Any failure, whether a missing list or an exception from layout lookups, falls back to the
    /// centred error tip instead of propagating.
    /// </summary>
    private void PlaceScreenElements()
    {
        try
        {
            var highlightedElement =
                ElementLocator.GetElementMetadata(HighlightedElementIdentifier);
            if (highlightedElement == null)
            {
                SetErrorState();
                _logger.Error("Failed to locate elements for onboarding.");
                return;
            }

            SetOverlay(highlightedElement);

            var tipLeftMargin = GetTipLeftMargin(highlightedElement);
            var tipTopMargin = GetTipTopMargin(highlightedElement);
            PlaceTip(tipLeftMargin, tipTopMargin, Dock.Left);
        }
        catch (Exception e)
        {
            SetErrorState();
            _logger.Error(e, "Failed to place onboarding elements.");
        }
    }

    private void SetOverlay(UiElementMetadata element)
    {
        // The overlay area is set before the null check, so it covers the view even when the
        // metadata carries no element.
        SetOverlayArea();

        if (element.Element == null)
        {
            return;
        }

        SetOverlayCutOutArea(element.Position, element.Element.RenderSize);
        SetDisabledAreas(element.Element);
    }

    private void HideOverlay()
    {
        Overlay.Visibility = Visibility.Collapsed;
        Tip.Visibility = Visibility.Collapsed;
    }

    private void SetOverlayArea() => Overlay.OverlayArea = new Rect(new Size(ActualWidth, ActualHeight));

    private void SetOverlayCutOutArea(Point position, Size size)
    {
        Overlay.CutOutArea = new Rect(position, size);

        // Example: position (10,20) and size 200x100 give a bottom rectangle at (10,70) sized
        // 200x50.
        var bottomRectangle = CreateBottomRectangle(size, position);
        if (bottomRectangle == Rect.Empty)
        {
            return;
        }

        Overlay.BottomCutOutArea = bottomRectangle;
    }

    private static Rect CreateBottomRectangle(Size size, Point position)
    {
        // The error state passes Size.Empty, so no bottom rectangle is built and BottomCutOutArea
        // keeps its previous value.
        if (size == Size.Empty || size.Height <= 0 || size.Width <= 0)
        {
            return Rect.Empty;
        }

        var halfHeight = size.Height / 2;
        var bottomSize = new Size(size.Width, halfHeight);
        var bottomPosition = position;
        bottomPosition.Y = position.Y + halfHeight;

        return new Rect(bottomPosition, bottomSize);
    }

    private void PlaceTip(double leftMargin, double topMargin, Dock pointDirection)
    {
        Canvas.SetLeft(Tip, leftMargin);
        Canvas.SetTop(Tip, topMargin);
        Tip.PointDirection = pointDirection;
    }

    private static double GetTipLeftMargin(UiElementMetadata element)
    {
        // The tip sits TipMargin to the right of the element: X=40 and width 300 give 348; a null
        // element yields 0.
        double leftMargin = element.Position.X;
        var elementWidth = element.Element?.ActualWidth;
        double? rightMargin = elementWidth != null ? leftMargin + elementWidth.Value + TipMargin : null;

        return EnsurePositiveValue(rightMargin);
    }

    private double GetTipTopMargin(UiElementMetadata element)
    {
        // Centres the tip on the element's vertical middle: Y=100, tip height 40 and element
        // height 60 give 100-20+30=110.
        double topMargin = element.Position.Y - (Tip.ActualHeight / 2);
        var verticalLocationOffset = element.Element?.ActualHeight / 2;
        double? centeredMargin = verticalLocationOffset != null ? topMargin + verticalLocationOffset.Value : null;

        return EnsurePositiveValue(centeredMargin);
    }

    /// <summary>
    /// Null and negative margins both become 0, keeping the tip inside the canvas's top-left
    /// bounds.
    /// </summary>
    private static double EnsurePositiveValue(double? value) => value.HasValue ? Math.Max(value.Value, 0) : 0;

    private void SetDisabledAreas(UIElement element)
    {
        // The tabs are searched within the highlighted list element, while the sidebar is searched
        // within the application's main window.
        SetUnClickableArea(element, LocationTabsIdentifier);
        SetUnClickableArea(System.Windows.Application.Current?.MainWindow, SideBarIdentifier);
    }

    private void SetUnClickableArea(UIElement? mainElement, MarkedElement identifier)
    {
        var element = ElementLocator.GetElementMetadata(identifier, mainElement);
        if (element?.Element == null)
        {
            _logger.Error("Failed to locate elements for disabling.");
            return;
        }

        // Only elements actually found are disabled and recorded, so EnableDisabledAreas touches
        // nothing it didn't change.
        element.Element.IsHitTestVisible = false;
        _unclickableAreas.Add(element.Element);
    }

    private void EnableDisabledAreas()
    {
        _unclickableAreas.ForEach(e =>
        {
            if (e != null)
            {
                e.IsHitTestVisible = true;
            }
        });
    }

    private void SetErrorState()
    {
        // Example: a view 800 wide with a 200-wide tip gives (800-200)/2 = 300; a tip wider than
        // the view gives 0.
        void PlaceTipOnCenter()
        {
            double leftMargin = GetTipLeftMargin();
            double topMargin = GetTipTopMargin();

            PlaceTip(leftMargin, topMargin, Dock.Bottom);

            double GetTipLeftMargin()
            {
                double? horizontalOffset = ActualWidth - Tip.ActualWidth;
                return EnsurePositiveValue(horizontalOffset) / 2;
            }

            double GetTipTopMargin()
            {
                double? verticalOffset = ActualHeight - Tip.ActualHeight;
                return EnsurePositiveValue(verticalOffset) / 2;
            }
        }

        SetOverlayArea();
        // An empty cut-out at the origin leaves the whole view dimmed, with no list highlighted.
        SetOverlayCutOutArea(new Point(0, 0), Size.Empty);
        PlaceTipOnCenter();
    }
}
