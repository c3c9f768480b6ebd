/*
 * A WPF control for choosing weekdays and, optionally, a time of day. The constructor builds one
 * checkbox per weekday, Monday first, and their handlers add to or remove from the bound
 * SelectedDays collection, which the control never creates itself. Each render re-syncs the
 * checkboxes from SelectedDays. When UseTime is on, the render also refills the hour and minute
 * boxes from SelectedTime with the text handler detached, validates once by hand and reattaches
 * the handler. Later text edits update IsTimeValid and SelectedTime, and focus handlers select a
 * box's whole text on entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Calvelix.Utilities;

namespace Calvelix.Controls.Input;

public partial class CalvelixScheduler : System.Windows.Controls.UserControl
{
    public static readonly DependencyProperty DaysHeaderTextProperty =
        DependencyProperty.Register(nameof(DaysHeaderText), typeof(string), typeof(CalvelixScheduler),
            new FrameworkPropertyMetadata(string.Empty));

    public static readonly DependencyProperty TimeHeaderTextProperty =
        DependencyProperty.Register(nameof(TimeHeaderText), typeof(string), typeof(CalvelixScheduler),
            new FrameworkPropertyMetadata(string.Empty));

    /// <summary>
    /// When false, OnRender leaves the hour and minute boxes and SelectedTime untouched.
    /// </summary>
    public static readonly DependencyProperty UseTimeProperty =
        DependencyProperty.Register(nameof(UseTime), typeof(bool), typeof(CalvelixScheduler),
            new FrameworkPropertyMetadata(true));

    /// <summary>
    /// Default null; the checkbox handlers ignore a null collection rather than creating one.
    /// </summary>
    public static readonly DependencyProperty SelectedDaysProperty = DependencyProperty.Register(nameof(SelectedDays),
        typeof(ObservableCollection<DayOfWeek>), typeof(CalvelixScheduler), new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Zero is rendered as "00" in both boxes.
    /// </summary>
    public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(nameof(SelectedTime),
        typeof(TimeSpan), typeof(CalvelixScheduler), new FrameworkPropertyMetadata(TimeSpan.Zero));

    public static readonly DependencyProperty IsTimeValidProperty =
        DependencyProperty.Register(nameof(IsTimeValid), typeof(bool), typeof(CalvelixScheduler),
            new FrameworkPropertyMetadata(false));

    /// <summary>
    /// Fixes the checkbox order to start on Monday, whereas the DayOfWeek enum starts at Sunday.
    /// </summary>
    private readonly DayOfWeek[] _weekDays =
    {
        DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday,
        DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday,
        DayOfWeek.Sunday
    };

    /// <summary>
    /// Serialises ValidateTime's parse and range check.
    /// </summary>
    private readonly object _lockObject = new();

    // _hourTextBox, _minuteTextBox and _weekdaysPanel are named in the XAML.
    private bool _isHourValid;
    /// <summary>
    /// Results of the latest validation of each box, combined into IsTimeValid.
    /// </summary>
    private bool _isMinuteValid;

    /// <summary>
    /// One checkbox a weekday, tagged with its day and labelled with the culture's short day name.
    /// </summary>
    public CalvelixScheduler()
    {
        InitializeComponent();
        foreach (var day in _weekDays)
        {
            // Tag carries the DayOfWeek that the handlers and OnRender cast back.
            var chk = new CheckBox { Tag = day, Content = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(day) };
            chk.Checked += CheckBox_Checked;
            chk.Unchecked += CheckBox_Unchecked;
            _weekdaysPanel.Children.Add(chk);
        }

        // TextChanged is attached only in OnRender, so edits before the first render do not update
        // SelectedTime.
        SubscribeInterationEvents();
    }

    public string DaysHeaderText
    {
        get => (string)GetValue(DaysHeaderTextProperty);
        set => SetValue(DaysHeaderTextProperty, value);
    }

    public string TimeHeaderText
    {
        get => (string)GetValue(TimeHeaderTextProperty);
        set => SetValue(TimeHeaderTextProperty, value);
    }

    public bool UseTime
    {
        get => (bool)GetValue(UseTimeProperty);
        set => SetValue(UseTimeProperty, value);
    }

    public ObservableCollection<DayOfWeek> SelectedDays
    {
        get => (ObservableCollection<DayOfWeek>)GetValue(SelectedDaysProperty);
        set => SetValue(SelectedDaysProperty, value);
    }

    public TimeSpan SelectedTime
    {
        get => (TimeSpan)GetValue(SelectedTimeProperty);
        set => SetValue(SelectedTimeProperty, value);
    }

    public bool IsTimeValid
    {
        get => (bool)GetValue(IsTimeValidProperty);
        set => SetValue(IsTimeValidProperty, value);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);

        // Checkboxes are synced from SelectedDays on every render; a null SelectedDays leaves them
        // all unchecked.
        _weekdaysPanel.Children.OfType<CheckBox>().ForEach(chk =>
        {
            chk.IsChecked = SelectedDays?.Any(c => c == (DayOfWeek)chk.Tag) == true;
        });

        if (!UseTime)
        {
            return;
        }

        // get data from bindings, so that we could use saved values
        UnsubscribeTimeEvents();
        if (SelectedTime == TimeSpan.Zero)
        {
            _hourTextBox.Text = _minuteTextBox.Text = "00";
            // Called by hand because the handler is detached; parsing "00" sets IsTimeValid true
            // and SelectedTime to zero.
            OnTimeTextChanged(this, null);
            SubscribeTimeEvents();
            return;
        }

        // The interpolation prefixes a literal 0 to a single digit, so 7 hours shows "07".
        _hourTextBox.Text = SelectedTime.Hours.ToString(CultureInfo.InvariantCulture).Length == 1
            ? $"{0}{SelectedTime.Hours}"
            : SelectedTime.Hours.ToString(CultureInfo.InvariantCulture);

        _minuteTextBox.Text = SelectedTime.Minutes.ToString(CultureInfo.InvariantCulture).Length == 1
            ? $"{0}{SelectedTime.Minutes}"
            : SelectedTime.Minutes.ToString(CultureInfo.InvariantCulture);

        OnTimeTextChanged(this, null);
        SubscribeTimeEvents();
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
        var chk = sender as CheckBox;

        // Compares false only for a non-null collection lacking the day, so duplicates are not
        // added and a null collection is skipped.
        if (SelectedDays?.Contains((DayOfWeek)chk.Tag) == false)
        {
            SelectedDays.Add((DayOfWeek)chk.Tag);
        }
    }

    private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        var chk = sender as CheckBox;

        // Compares true only when the day is present, so a null collection or an absent day does
        // nothing.
        if (SelectedDays?.Contains((DayOfWeek)chk.Tag) == true)
        {
            SelectedDays.Remove((DayOfWeek)chk.Tag);
        }
    }

    private void OnTimeTextChanged(object sender, TextChangedEventArgs e)
    {
        // Hour must parse and be 0 to 23, minute 0 to 59.
        _isHourValid = ValidateTime(_hourTextBox.Text, 23, out var hour);
        _isMinuteValid = ValidateTime(_minuteTextBox.Text, 59, out var minute);

        IsTimeValid = _isHourValid && _isMinuteValid;
        // SelectedTime is written even when a part is invalid. Text that fails to parse yields 0,
        // so hour "ab" with minute "30" gives 00:30 with IsTimeValid false. Consumers should check
        // IsTimeValid before using the time.
        SelectedTime = new TimeSpan(
            string.IsNullOrEmpty(_hourTextBox.Text) ? 0 : hour,
            string.IsNullOrEmpty(_minuteTextBox.Text) ? 0 : minute,
            0);
    }

    private bool ValidateTime(string input, int max, out int time)
    {
        lock (_lockObject)
        {
            // On failure TryParse leaves time at 0, which OnTimeTextChanged then uses.
            if (!int.TryParse(input, out time))
            {
                return false;
            }

            return time >= 0 && time <= max;
        }
    }

    private void SubscribeTimeEvents()
    {
        _hourTextBox.TextChanged += OnTimeTextChanged;
        _minuteTextBox.TextChanged += OnTimeTextChanged;
    }

    private void SubscribeInterationEvents()
    {
        _hourTextBox.GotKeyboardFocus += TextBox_GotKeyboardFocus;
        _hourTextBox.LostMouseCapture += TextBox_LostMouseCapture;
        _hourTextBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;

        _minuteTextBox.GotKeyboardFocus += TextBox_GotKeyboardFocus;
        _minuteTextBox.LostMouseCapture += TextBox_LostMouseCapture;
        _minuteTextBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
    }

    private void UnsubscribeTimeEvents()
    {
        _hourTextBox.TextChanged -= OnTimeTextChanged;
        _minuteTextBox.TextChanged -= OnTimeTextChanged;
    }

    private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        var tb = (TextBox)sender;
        // Selects everything on entry unless the user already made a selection.
        if (tb.SelectionLength == 0)
        {
            tb.SelectAll();
        }
    }

    private void TextBox_LostMouseCapture(object sender, MouseEventArgs e)
    {
        // Selects all after the click that focused the box, then detaches, so later clicks inside
        // the box place the caret normally.
        var tb = (TextBox)sender;
        if (tb.SelectionLength == 0)
        {
            tb.SelectAll();
        }

        // On first click, to focus the textbox, OnMouseLeftButtonDown in Control class is called
        // OnMouseLeftButtonDown internally calls the textbox's Focus() method.
        // Then, OnMouseLeftButtonDown compares FocusedElement with its "this" object. It doesn't match.
        // FocusedElement is null so in this situation the MouseDevice will release all the capturing
        tb.LostMouseCapture -= TextBox_LostMouseCapture;
    }

    private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        var tb = (TextBox)sender;
        // Re-arms the one-shot select-all for the next time the box is clicked into.
        tb.LostMouseCapture += TextBox_LostMouseCapture;
    }
}
