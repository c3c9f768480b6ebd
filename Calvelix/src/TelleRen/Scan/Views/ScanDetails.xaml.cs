/*
 * Code-behind for a WPF control that loads its XAML and exposes four bindable dependency
 * properties: a double, a string and two long counters. The CLR properties only forward to
 * GetValue and SetValue, so the values come from bindings or from a parent that sets them.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.Scan.Views;

public partial class ScanDetails : UserControl
{
    /// <summary>
    /// Registered without metadata, so each property starts at its type's default: 0.0 here, null
    /// for ScanType and 0 for both counts.
    /// </summary>
    public static readonly DependencyProperty TimePassedProperty =
        DependencyProperty.Register(nameof(TimePassed), typeof(double), typeof(ScanDetails));

    public static readonly DependencyProperty ScanTypeProperty =
        DependencyProperty.Register(nameof(ScanType), typeof(string), typeof(ScanDetails));

    public static readonly DependencyProperty FilesScannedProperty =
        DependencyProperty.Register(nameof(FilesScanned), typeof(long), typeof(ScanDetails));

    public static readonly DependencyProperty ThreatsCountProperty =
        DependencyProperty.Register(nameof(ThreatsCount), typeof(long), typeof(ScanDetails));

    public ScanDetails()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Bindings and styles write through TimePassedProperty directly and bypass this wrapper, so
    /// code added to a setter would not run for them.
    /// </summary>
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
}
