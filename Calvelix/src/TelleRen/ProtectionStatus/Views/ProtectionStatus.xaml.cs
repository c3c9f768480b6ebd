/*
 * Holds four bindable values for a protection-status user control: a display name, a state text,
 * an enabled flag and a typed state from the service contracts. Each value is stored in a WPF
 * dependency property, so XAML bindings and styles can set and observe it.
 */
using System.Windows;
using System.Windows.Controls;
using Calvelix.AntivirusService.Contracts.ProtectionStatus.Models;

namespace TelleRen.ProtectionStatus.Views;

public partial class ProtectionStatus : UserControl
{
    /// <summary>
    /// Registered without metadata, so an unset value is its type's default: null for the strings
    /// and false for the flag.
    /// </summary>
    public static readonly DependencyProperty ProtectionNameProperty = DependencyProperty.Register("ProtectionName", typeof(string), typeof(ProtectionStatus));

    public static readonly DependencyProperty ProtectionStateProperty = DependencyProperty.Register("ProtectionState", typeof(string), typeof(ProtectionStatus));

    public static readonly DependencyProperty IsProtectionEnabledProperty = DependencyProperty.Register("IsProtectionEnabled", typeof(bool), typeof(ProtectionStatus));

    /// <summary>
    /// Fully qualified because inside this class the name ProtectionState resolves to the string
    /// property, not the contract type.
    /// </summary>
    public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(Calvelix.AntivirusService.Contracts.ProtectionStatus.Models.ProtectionState), typeof(ProtectionStatus));

    public ProtectionStatus()
    {
        InitializeComponent();
    }

    public string ProtectionName
    {
        // WPF bindings call SetValue directly, so logic added to these accessors would be skipped.
        get
        {
            return (string)GetValue(ProtectionNameProperty);
        }
        set
        {
            SetValue(ProtectionNameProperty, value);
        }
    }

    public string ProtectionState
    {
        get
        {
            return (string)GetValue(ProtectionStateProperty);
        }
        set
        {
            SetValue(ProtectionStateProperty, value);
        }
    }

    public bool IsProtectionEnabled
    {
        get
        {
            return (bool)GetValue(IsProtectionEnabledProperty);
        }
        set
        {
            SetValue(IsProtectionEnabledProperty, value);
        }
    }

    public Calvelix.AntivirusService.Contracts.ProtectionStatus.Models.ProtectionState State
    {
        get
        {
            return (Calvelix.AntivirusService.Contracts.ProtectionStatus.Models.ProtectionState)GetValue(StateProperty);
        }
        set
        {
            SetValue(StateProperty, value);
        }
    }
}
