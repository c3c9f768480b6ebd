/*
 * User control that exposes a bindable WebExclusion property, so a parent can pass in the
 * exclusion it shows.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace TelleRen.Exclusions.Views;

public partial class WebExclusionView : UserControl
{
    /// <summary>
    /// Registered without metadata, so the default is null and a change runs no callback.
    /// </summary>
    public static readonly DependencyProperty ExclusionProperty = DependencyProperty.Register(nameof(Exclusion), typeof(WebExclusion), typeof(WebExclusionView));

    public WebExclusionView() => InitializeComponent();

    public WebExclusion Exclusion
    {
        get => (WebExclusion)GetValue(ExclusionProperty);
        set => SetValue(ExclusionProperty, value);
    }
}
