/*
 * Code-behind for a WPF control that loads its XAML and exposes eight bindable dependency
 * properties: a header type, a title, a description, the same double, string and long values as
 * ScanDetails, and a read-only list of Threat items. The wrappers only forward to GetValue and
 * SetValue, so any validation or change handling belongs in property metadata rather than in the
 * setters.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TelleRen.Threats.Models;
using Calvelix.Common.Controls;

namespace TelleRen.Scan.Views;

public partial class ScanResult : UserControl
{
    /// <summary>
    /// With no metadata, an unset Type reads as the ContentHeaderType value numbered zero.
    /// </summary>
    public static readonly DependencyProperty TypeProperty =
        DependencyProperty.Register(nameof(Type), typeof(ContentHeaderType), typeof(ScanResult));

    /// <summary>
    /// Title and Description have no default value and read as null until set, which the nullable
    /// wrappers reflect.
    /// </summary>
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string), typeof(ScanResult));

    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register(nameof(Description), typeof(string), typeof(ScanResult));

    public static readonly DependencyProperty TimePassedProperty =
        DependencyProperty.Register(nameof(TimePassed), typeof(double), typeof(ScanResult));

    public static readonly DependencyProperty ScanTypeProperty =
        DependencyProperty.Register(nameof(ScanType), typeof(string), typeof(ScanResult));

    public static readonly DependencyProperty FilesScannedProperty =
        DependencyProperty.Register(nameof(FilesScanned), typeof(long), typeof(ScanResult));

    /// <summary>
    /// ThreatsCount is set on its own; nothing here derives it from Threats or keeps the two equal.
    /// </summary>
    public static readonly DependencyProperty ThreatsCountProperty =
        DependencyProperty.Register(nameof(ThreatsCount), typeof(long), typeof(ScanResult));

    /// <summary>
    /// The default list is created once, when the property is registered, and is shared by every
    /// ScanResult whose Threats is never set. The IReadOnlyList wrapper offers no way to add to it,
    /// so an unset control shows an empty list.
    /// </summary>
    public static readonly DependencyProperty ThreatsProperty =
        DependencyProperty.Register(nameof(Threats), typeof(IReadOnlyList<Threat>), typeof(ScanResult),
            new PropertyMetadata(new List<Threat>()));

    public ScanResult()
    {
        InitializeComponent();
    }

    public ContentHeaderType Type
    {
        get => (ContentHeaderType)GetValue(TypeProperty);
        set => SetValue(TypeProperty, value);
    }

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Description
    {
        get => (string?)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public double TimePassed
    {
        get => (double)GetValue(TimePassedProperty);
        set => SetValue(TimePassedProperty, value);
    }

    public string ScanType
    {
        get => (string)GetValue(ScanTypeProperty);
        set => SetValue(ScanTypeProperty, value);
    }

    public long FilesScanned
    {
        get => (long)GetValue(FilesScannedProperty);
        set => SetValue(FilesScannedProperty, value);
    }

    public long ThreatsCount
    {
        get => (long)GetValue(ThreatsCountProperty);
        set => SetValue(ThreatsCountProperty, value);
    }

    public IReadOnlyList<Threat> Threats
    {
        get => (IReadOnlyList<Threat>)GetValue(ThreatsProperty);
        set => SetValue(ThreatsProperty, value);
    }
}
