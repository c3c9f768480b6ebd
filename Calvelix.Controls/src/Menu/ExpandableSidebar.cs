/*
 * Sidebar that widens on hover to reveal its button labels and shrinks back when the mouse leaves.
 * The first mouse move lazily collects the NavigationIconButtons and their TextBlocks. The sidebar
 * expands only when the pointer falls within a button's vertical span, and Transform animates
 * Width. _isExpanded decides the animation's direction and gates both mouse handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Calvelix.Controls.DesignSystem.Navigation.SideNavigation;
using Calvelix.Controls.Extensions;
using Calvelix.Utilities;

namespace Calvelix.Controls.Menu {
	public class ExpandableSidebar : UserControl {
		private const int AnimationDurationInMs = 100;
		public static readonly DependencyProperty SidebarButtonSizeHeight = DependencyProperty.Register(nameof(SidebarButtonSize), typeof(int), typeof(ExpandableSidebar), new PropertyMetadata(0));
		public static readonly DependencyProperty SidebarButtonMarginProperty = DependencyProperty.Register(nameof(SidebarButtonMargin), typeof(int), typeof(ExpandableSidebar), new PropertyMetadata(0));

		/// <summary>
		/// Acts as the collapsed width: the collapse animation ends at this value and the expand
		/// animation starts from it.
		/// </summary>
		public int SidebarButtonSize {
			get => (int)GetValue(SidebarButtonSizeHeight);
			set => SetValue(SidebarButtonSizeHeight, value);
		}

		public int SidebarButtonMargin {
			get => (int)GetValue(SidebarButtonMarginProperty);
			set => SetValue(SidebarButtonMarginProperty, value);
		}

		private Window _parentWindow;
		private ICollection<TextBlock> _sidebarButtonTexts;
		private ICollection<NavigationIconButton> _sidebarButtons;
		private bool _isExpanded;
		private double _expandedWidth;

		private DoubleAnimation _expandAnimation;

		protected override void OnMouseMove(MouseEventArgs e) {
			if (_isExpanded) {
				return;
			}

			EnsureInitialized();

			if (!IsButtonHovered(e.GetPosition(this))) {
				return;
			}

			_isExpanded = true;
			Transform();
		}

		protected override void OnMouseLeave(MouseEventArgs e) {
			if (!_isExpanded) {
				return;
			}

			_isExpanded = false;
			Transform();
		}

		private void Transform() {
			_expandAnimation = new DoubleAnimation {
				Duration = new Duration(TimeSpan.FromMilliseconds(AnimationDurationInMs))
			};

			if (_isExpanded) {
				// Expanded width is button size plus the widest label plus the margin, for example
				// 48 + 120 + 16 = 184. Max throws if no TextBlocks were found.
				double expandedTextWidth = _sidebarButtonTexts.Max(t => t.GetTextSize().Width);
				_expandedWidth = SidebarButtonSize + expandedTextWidth + SidebarButtonMargin;
				_expandAnimation.From = SidebarButtonSize;
				_expandAnimation.To = _expandedWidth;

				_expandAnimation.Completed += AnimationCompleted;
				// Labels become visible as expansion starts, but on collapse they are hidden only
				// once AnimationCompleted runs.
				ToggleButtonTextVisibility();
				BeginAnimation(WidthProperty, _expandAnimation);
				return;
			}

			_expandAnimation.From = _expandedWidth;
			_expandAnimation.To = SidebarButtonSize;
			_expandAnimation.Completed += AnimationCompleted;

			BeginAnimation(WidthProperty, _expandAnimation);
		}

		private void AnimationCompleted(object sender, EventArgs e) {
			if (!_isExpanded) {
				ToggleButtonTextVisibility();
			}

			if (_expandAnimation != null) {
				_expandAnimation.Completed -= AnimationCompleted;
			}
		}

		private void EnsureInitialized() {
			// Setup is skipped only when both the window and the button list are set; otherwise
			// the button and text lists are rebuilt together.
			if (_parentWindow != null && _sidebarButtons != null) {
				return;
			}

			_parentWindow = Window.GetWindow(this);
			_sidebarButtons = new List<NavigationIconButton>();
			_sidebarButtonTexts = new List<TextBlock>();

			this.FindChildrenOfType(_sidebarButtons);
			_sidebarButtons.ForEach(b => b.FindChildrenOfType(_sidebarButtonTexts));
		}

		private void ToggleButtonTextVisibility() {
			foreach (TextBlock text in _sidebarButtonTexts) {
				// Hidden rather than Collapsed keeps each label's layout space.
				text.Visibility = _isExpanded ? Visibility.Visible : Visibility.Hidden;
			}
		}

		private bool IsButtonHovered(Point position) {
			// The hit test is vertical only: the pointer's Y must lie strictly between a button's
			// top and bottom relative to the sidebar. For example, top 40 and height 48 match 40 <
			// Y < 88.
			return _sidebarButtons.Any(m => m.GetRelativePoint(this).Y < position.Y && m.GetRelativePoint(this).Y + m.ActualHeight > position.Y);
		}
	}
}
