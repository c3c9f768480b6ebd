/*
 * A WPF user control that exposes a read-only list of threat models as a dependency property, so a
 * parent view can supply its threats through a binding.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TelleRen.Threats.Models;

namespace TelleRen.Scan.Views;

/// <summary>
/// Interaction logic for ThreatList.xaml
/// </summary>
public partial class ThreatList : UserControl
{
    public ThreatList()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The default is null, so Threats returns null until a value is set or bound.
    /// </summary>
    public static readonly DependencyProperty ThreatsProperty = DependencyProperty.Register(
        nameof(Threats),
        typeof(IReadOnlyList<ThreatModel>),
        typeof(ThreatList),
        new PropertyMetadata(default(IReadOnlyList<ThreatModel>)));

    public IReadOnlyList<ThreatModel> Threats
    {
        get => GetValue(ThreatsProperty) as IReadOnlyList<ThreatModel>;
        set => SetValue(ThreatsProperty, value);
    }
}
