/*
 * Code-behind for a WPF user control that shows a finished scan's summary and its list of threats.
 * Every value the control displays is a dependency property, so the XAML and a parent view can
 * bind to it. The CLR properties only forward to GetValue and SetValue.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TelleRen.Threats.Models;
using Calvelix.Common.Controls;
using ContentHeader = Calvelix.Common.Controls.ContentHeader;

namespace TelleRen.Scan.Controls
{
    /// <summary>
    /// Interaction logic for ScanCompletedResult.xaml
    /// </summary>
    public partial class ScanCompletedResult : UserControl
    {
        /// <summary>
        /// Registered without metadata or change callbacks, so each value starts at its type's
        /// default, such as null or 0. Changes reach the UI only through XAML bindings.
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(ContentHeaderType), typeof(ScanCompletedResult));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ScanCompletedResult));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(ScanCompletedResult));

        public static readonly DependencyProperty TimePassedProperty =
            DependencyProperty.Register("TimePassed", typeof(double), typeof(ScanCompletedResult));

        public static readonly DependencyProperty ScanTypeProperty =
            DependencyProperty.Register("ScanType", typeof(string), typeof(ScanCompletedResult));

        public static readonly DependencyProperty FilesScannedProperty =
            DependencyProperty.Register("FilesScanned", typeof(long), typeof(ScanCompletedResult));

        public static readonly DependencyProperty ThreatsCountProperty =
            DependencyProperty.Register("ThreatsCount", typeof(long), typeof(ScanCompletedResult));

        /// <summary>
        /// The empty default list is created once and is the same object for every instance that
        /// leaves Threats unset. An unbound control therefore shows no threats rather than null.
        /// </summary>
        public static readonly DependencyProperty ThreatsProperty =
            DependencyProperty.Register("Threats", typeof(IReadOnlyList<Threat>), typeof(ScanCompletedResult), new PropertyMetadata(new List<Threat>()));

        public ScanCompletedResult()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// XAML and bindings set the dependency property directly and bypass these wrappers, so
        /// logic added to them would be skipped.
        /// </summary>
        public ContentHeaderType Type
        {
            get => (ContentHeaderType) GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Description
        {
            get => (string) GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public double TimePassed
        {
            get => (double) GetValue(TimePassedProperty);
            set => SetValue(TimePassedProperty, value);
        }

        public string ScanType
        {
            get => (string) GetValue(ScanTypeProperty);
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
            // Setting null replaces the empty default, so readers may get null.
            get => (IReadOnlyList<Threat>)GetValue(ThreatsProperty); 
            set => SetValue(ThreatsProperty, value);
        }
    }
}
