/*
 * A WPF control that shows scan details: time passed, scan type, files scanned and threat count.
 * Each value is registered as a dependency property so that parents can bind to it and the XAML
 * can display it. Each CLR property is only a wrapper over GetValue and SetValue on its registered
 * field.
 */
using System.Windows;
using System.Windows.Controls;
using TelleRen.Scan.Models;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;

namespace TelleRen.Scan.Controls
{
    /// <summary>
    ///     Interaction logic for ScanDetails.xaml
    /// </summary>
    public partial class ScanDetails
    {
        /// <summary>
        /// The property is registered without metadata, so it starts at its type default: 0.0 here,
        /// null for ScanType and 0 for the two counts.
        /// </summary>
        public static readonly DependencyProperty TimePassedProperty = DependencyProperty.Register(
            nameof(TimePassed), typeof(double), typeof(ScanDetails));

        public static readonly DependencyProperty ScanTypeProperty = DependencyProperty.Register(
            nameof(ScanType), typeof(string), typeof(ScanDetails));

        public static readonly DependencyProperty FilesScannedProperty = DependencyProperty.Register(
            nameof(FilesScanned), typeof(long), typeof(ScanDetails));

        public static readonly DependencyProperty ThreatsCountProperty = DependencyProperty.Register(
            nameof(ThreatsCount), typeof(long), typeof(ScanDetails));

        public ScanDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings set the value through SetValue directly, so any logic added to these
        /// setters would be skipped when the value comes from a binding.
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
            // The cast must match the type given in Register, or the getter throws
            // InvalidCastException.
            get => (long)GetValue(FilesScannedProperty);
            set => SetValue(FilesScannedProperty, value);
        }

        public long ThreatsCount
        {
            get => (long)GetValue(ThreatsCountProperty);
            set => SetValue(ThreatsCountProperty, value);
        }
    }
}
