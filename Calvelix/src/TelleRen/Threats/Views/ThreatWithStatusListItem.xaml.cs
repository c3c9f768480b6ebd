/*
 * A WPF user control that shows one threat with its status. It exposes the threat's file
 * extension, file name, type and resolve action as dependency properties, so they can be set by
 * data binding as well as directly. Each CLR property only forwards to GetValue or SetValue with
 * its registered field.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace TelleRen.Threats.Views {
    public partial class ThreatWithStatusListItem : UserControl {
        public ThreatWithStatusListItem() {
            // Loads the control's XAML layout; it must run before any named element in that layout
            // is used.
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the default is null and a change triggers no callback.
        /// </summary>
        public static readonly DependencyProperty FileExtensionProperty =
            DependencyProperty.Register(nameof(FileExtension), typeof(string), typeof(ThreatWithStatusListItem));

        public string FileExtension {
            get { return (string) GetValue(FileExtensionProperty); }
            set { SetValue(FileExtensionProperty, value); }
        }

        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register(nameof(FileName), typeof(string), typeof(ThreatWithStatusListItem));
        public string FileName {
            get { return (string) GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register(nameof(Type), typeof(string), typeof(ThreatWithStatusListItem));
        public string Type {
            get { return (string) GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// No metadata supplies a default, so an unset value reads as the enum's default value.
        /// </summary>
        public static readonly DependencyProperty ResolveActionProperty =
            DependencyProperty.Register(nameof(ResolveAction), typeof(ThreatResolveAction), typeof(ThreatWithStatusListItem));
        public ThreatResolveAction ResolveAction {
            get { return (ThreatResolveAction) GetValue(ResolveActionProperty); }
            set { SetValue(ResolveActionProperty, value); }
        }
    }
}
