/*
 * Code-behind for a XAML action-screen layout built around a safety state, a status icon and
 * several titles. It only declares dependency properties, so any change to them reaches the
 * visuals through the markup's bindings with no code here. None of the registrations supply
 * metadata, so the enums start at their default values and the strings start at null.
 */
using System.Windows.Controls;
using System.Windows;
using Calvelix.Controls.CustomComponents;
using StatusIcon = Calvelix.Controls.CustomComponents.StatusIcon;

namespace Calvelix.Controls.Layout {
	public partial class ActionScreenLayout : UserControl {
		public static readonly DependencyProperty StateProperty =
			DependencyProperty.Register(
				nameof(State),
				typeof(SafetyState),
				typeof(ActionScreenLayout));

		/// <summary>
		/// Typed with the status icon component's enum, so consumers pick an icon by value rather
		/// than passing an element.
		/// </summary>
		public static readonly DependencyProperty IconProperty =
			DependencyProperty.Register(
				nameof(Icon),
				typeof(StatusIcon.IconType),
				typeof(ActionScreenLayout));

		public static readonly DependencyProperty SafetyTitleProperty =
			DependencyProperty.Register(
				nameof(SafetyTitle),
				typeof(string),
				typeof(ActionScreenLayout));

		public static readonly DependencyProperty NeutralTitleProperty =
			DependencyProperty.Register(
				nameof(NeutralTitle),
				typeof(string),
				typeof(ActionScreenLayout));
		
		public static readonly DependencyProperty NeutralTitleSecondaryProperty =
			DependencyProperty.Register(
				nameof(NeutralTitleSecondary),
				typeof(string),
				typeof(ActionScreenLayout));

		/// <summary>
		/// Registered without metadata, so the flag is false unless a consumer sets or binds it.
		/// The XAML decides what pausing affects.
		/// </summary>
		public static readonly DependencyProperty AnimationPausedProperty =
			DependencyProperty.Register(
				nameof(AnimationPaused),
				typeof(bool),
				typeof(ActionScreenLayout));

		public ActionScreenLayout() {
			InitializeComponent();
		}

		public bool AnimationPaused {
			get => (bool)GetValue(AnimationPausedProperty);
			set => SetValue(AnimationPausedProperty, value);
		}

		public SafetyState State {
			get => (SafetyState)GetValue(StateProperty);
			set => SetValue(StateProperty, value);
		}

		public StatusIcon.IconType Icon {
			get => (StatusIcon.IconType)GetValue(IconProperty);
			set => SetValue(IconProperty, value);
		}

		public string SafetyTitle {
			get => (string)GetValue(SafetyTitleProperty);
			set => SetValue(SafetyTitleProperty, value);
		}

		public string NeutralTitle {
			get => (string)GetValue(NeutralTitleProperty);
			set => SetValue(NeutralTitleProperty, value);
		}

		public string NeutralTitleSecondary {
			get => (string)GetValue(NeutralTitleSecondaryProperty);
			set => SetValue(NeutralTitleSecondaryProperty, value);
		}
	}
}
