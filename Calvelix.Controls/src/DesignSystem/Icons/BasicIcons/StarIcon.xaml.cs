/*
 * Star icon whose IsFilled flag is exposed to UI Automation as a read-only toggle state.
 * OnCreateAutomationPeer supplies a nested peer that reports On or Off from IsFilled and answers a
 * Toggle pattern request with itself.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace Calvelix.Controls.DesignSystem.Icons.BasicIcons;

public partial class StarIcon : IconBase
{
    /// <summary>
    /// Defaults to false, which the peer reports as ToggleState.Off.
    /// </summary>
    public static readonly DependencyProperty IsFilledProperty =
        DependencyProperty.Register(nameof(IsFilled), typeof(bool), typeof(StarIcon), new PropertyMetadata(default(bool)));

    public bool IsFilled
    {
        get => (bool)GetValue(IsFilledProperty);
        set => SetValue(IsFilledProperty, value);
    }

    public StarIcon()
    {
        InitializeComponent();
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new StarIconAutomationPeer(this);
    }

    /// <summary> AutomationPeer according to description in documentation, see https://learn.microsoft.com/en-us/windows/desktop/WinAuto/uiauto-supportingsubelementsincustomcontrols. </summary>
    private class StarIconAutomationPeer : UserControlAutomationPeer, IToggleProvider
    {
        private readonly StarIcon _owner;

        public StarIconAutomationPeer(StarIcon owner) 
            : base(owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Toggle does nothing, so automation clients can read IsFilled but cannot change it.
        /// </summary>
        public void Toggle()
        {
            // readonly implementation
        }

        public ToggleState ToggleState => _owner.IsFilled ? ToggleState.On : ToggleState.Off;

        public override object GetPattern(PatternInterface patternInterface)
        {
            // Only the Toggle pattern is served here; every other pattern falls back to the
            // user-control peer.
            return patternInterface == PatternInterface.Toggle ? this : base.GetPattern(patternInterface);
        }
    }
}
