/*
 * A button that runs a caller-supplied action held in a dependency property, so the minimize
 * behavior can be bound or set from outside.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Buttons.Navigation;

public partial class MinimizeButton : Button {

    public static readonly DependencyProperty MinimizeActionProperty = DependencyProperty.Register(
        nameof(MinimizeAction), typeof(Action), typeof(MinimizeButton), new PropertyMetadata(default(Action?)));

    public MinimizeButton() {
        InitializeComponent();
    }

    public Action? MinimizeAction {
        get => (Action?) GetValue(MinimizeActionProperty);
        set => SetValue(MinimizeActionProperty, value);
    }

    /// <summary>
    /// base.OnClick runs first, raising Click and any Command; a null action is skipped silently.
    /// </summary>
    protected override void OnClick() {
        base.OnClick();
        MinimizeAction?.Invoke();
    }
}
