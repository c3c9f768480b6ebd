/*
 * WPF user control code-behind whose constructor just loads the control's markup-defined content.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace TelleRen.Quarantine.Views;

/// <summary>
/// Interaction logic for QuarantineSettingsView.xaml
/// </summary>
public partial class QuarantineSettingsView : UserControl, IComponentConnector
{
	public QuarantineSettingsView()
	{
		// Named elements declared in the XAML stay null until this call returns.
		InitializeComponent();
	}
}
