/*
 * A WPF control for picking a future date with three selectors (year, month, day) whose entries
 * are two-digit strings headed by a dash that means "not chosen". When the control becomes
 * visible, it detaches its selection handlers, rebuilds the lists from SelectedDate and then
 * reattaches the handlers. While attached, each handler checks that all three fields are chosen
 * and moves a date of today or earlier to tomorrow. It then narrows the month and day lists so
 * days before tomorrow are not offered, and writes SelectedDate and IsDateFullySet. Changing the
 * year resets the month, which in turn resets the day.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace Calvelix.Controls.Input;

/// <summary>
/// Interaction logic for CalvelixDatePicker.xaml
/// </summary>
public partial class CalvelixDatePicker : UserControl
{
    /// <summary>
    /// Number of years listed, starting at tomorrow's year: tomorrow in 2030 lists 2030, 2031 and
    /// 2032.
    /// </summary>
    private const int VisibleYearsRange = 3;
    /// <summary>
    /// Entry at index 0 of every list and the marker that IsReminderDateChosen treats as unset.
    /// </summary>
    private const string Dash = "-";

    /// <summary>
    /// The default DateTime.Now is read once, when this static field is initialised, not per
    /// control instance.
    /// </summary>
    public static readonly DependencyProperty SelectedDateProperty =
        DependencyProperty.Register(nameof(SelectedDate), typeof(DateTime), typeof(CalvelixDatePicker),
            new PropertyMetadata(DateTime.Now));

    /// <summary>
    /// Set true only by a handler that found all three fields chosen and wrote SelectedDate.
    /// </summary>
    public static readonly DependencyProperty IsDateFullySetProperty =
        DependencyProperty.Register(nameof(IsDateFullySet), typeof(bool), typeof(CalvelixDatePicker),
            new PropertyMetadata(false));

    /// <summary>
    /// Serialises SetSelectionRange's rebuild of the three item sources.
    /// </summary>
    private readonly object _lock = new();

    public DateTime SelectedDate
    {
        get => (DateTime)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public bool IsDateFullySet
    {
        get => (bool)GetValue(IsDateFullySetProperty);
        set => SetValue(IsDateFullySetProperty, value);
    }

    public CalvelixDatePicker()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Acts only on becoming visible; hiding does nothing. Handlers are detached first so that
    /// clearing and refilling the selectors does not run them and overwrite SelectedDate.
    /// </summary>
    private void CalvelixDatePicker_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (!(bool)e.NewValue)
        {
            return;
        }

        UnsubscribeToSelectionChangedEvents();
        ClearSelectionRange();

        SetInitialSelectedValues();
        SetSelectionRange();
        // Computed from the restored values before the handlers are reattached, so showing the
        // control raises no selection events.
        IsDateFullySet = IsReminderDateChosen();
        SubscribeToSelectionChangedEvents();
    }

    private void ClearSelectionRange()
    {
        year.ItemsSource = null;
        month.ItemsSource = null;
        day.ItemsSource = null;
    }

    private void SetInitialSelectedValues()
    {
        // MinValue, a date before tomorrow or a date past the last selectable year all count as
        // unset and show dashes in all three fields.
        if (SelectedDate == DateTime.MinValue || SelectedDate < GetTomorrowDate() ||
            SelectedDate > GetMaxSelectableDate())
        {
            year.SelectedValue = Dash;
            month.SelectedValue = Dash;
            day.SelectedValue = Dash;
            return;
        }

        // Month and day use the same "00" format as the list entries so SelectedValue matches an
        // item, e.g. March becomes "03".
        year.SelectedValue = SelectedDate.Year.ToString(CultureInfo.InvariantCulture);
        month.SelectedValue = IntToDoubleDigitString(SelectedDate.Month);
        day.SelectedValue = IntToDoubleDigitString(SelectedDate.Day);
    }

    private void SubscribeToSelectionChangedEvents()
    {
        year.SelectionChanged += OnYearSelectionChanged;
        month.SelectionChanged += OnMonthSelectionChanged;
        day.SelectionChanged += OnDaySelectionChanged;
    }

    private void UnsubscribeToSelectionChangedEvents()
    {
        year.SelectionChanged -= OnYearSelectionChanged;
        month.SelectionChanged -= OnMonthSelectionChanged;
        day.SelectionChanged -= OnDaySelectionChanged;
    }

    private void OnYearSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // A null value is replaced by index 1, the first real entry after the dash.
        if (year.SelectedValue == null)
        {
            year.SelectedIndex = 1;
        }

        // If any field is still a dash, the flag is cleared and SelectedDate keeps its previous
        // value.
        if (!IsReminderDateChosen())
        {
            IsDateFullySet = false;
            return;
        }

        AdjustTimerValues();
        
        // Assigning the month while handlers are attached re-enters OnMonthSelectionChanged, which
        // then resets the day. With tomorrow on 15 Jun 2030, choosing 2030 gives "06" and any
        // later year gives "01".
        month.SelectedValue = IntToDoubleDigitString(GetSelectableMonthStart());
        SelectedDate = GetSelectedDateTime();
        IsDateFullySet = true;
    }

    private void OnMonthSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (month.SelectedValue == null)
        {
            month.SelectedIndex = 1;
        }

        if (!IsReminderDateChosen())
        {
            IsDateFullySet = false;
            return;
        }

        AdjustTimerValues();

        // First selectable day: with tomorrow on 15 Jun 2030 and June 2030 chosen this is "15",
        // otherwise "01".
        day.SelectedValue = IntToDoubleDigitString(GetSelectableDayStart());
        SelectedDate = GetSelectedDateTime();
        IsDateFullySet = true;
    }

    private void OnDaySelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (day.SelectedValue == null)
        {
            day.SelectedIndex = 1;
        }

        if (!IsReminderDateChosen())
        {
            IsDateFullySet = false;
            return;
        }

        AdjustTimerValues();

        SelectedDate = GetSelectedDateTime();
        IsDateFullySet = true;
    }

    /// <summary>
    /// A composed date of today or earlier is replaced by tomorrow in all three fields before the
    /// lists are rebuilt; either way the lists are rebuilt from the current fields.
    /// </summary>
    private void AdjustTimerValues()
    {
        if (GetSelectedDateTime() <= DateTime.Today)
        {
            SetTomorrowDate();
            SetSelectionRange();
            return;
        }

        SetSelectionRange();
    }

    /// <summary>
    /// With an incomplete date, the month list runs from 1 to 12 (the max date is 31 December) and
    /// the day list from 1 to 31. With a complete date, both lists start at the first selectable
    /// value. With tomorrow on 15 Jun 2030 and June 2030 chosen, months run 06 to 12 (12 - 6 + 1 =
    /// 7 items) and days 15 to 30 (30 - 15 + 1 = 16).
    /// </summary>
    private void SetSelectionRange()
    {
        lock (_lock)
        {
            var tomorrowDate = GetTomorrowDate();
            var maxSelectableDate = GetMaxSelectableDate();

            if (!IsReminderDateChosen())
            {
                year.ItemsSource = IntToDoubleDigitList(Enumerable.Range(tomorrowDate.Year, VisibleYearsRange));
                month.ItemsSource = IntToDoubleDigitList(Enumerable.Range(1, maxSelectableDate.Month));
                day.ItemsSource = IntToDoubleDigitList(Enumerable.Range(1, maxSelectableDate.Day));
                return;
            }

            var selectedYear = GetSelectedYear();
            var selectedMonth = GetSelectedMonth();
            var monthStart = GetSelectableMonthStart();
            var dayStart = GetSelectableDayStart();

            year.ItemsSource = IntToDoubleDigitList(Enumerable.Range(tomorrowDate.Year, VisibleYearsRange));
            month.ItemsSource = IntToDoubleDigitList(Enumerable.Range(monthStart, 12 - monthStart + 1));
            day.ItemsSource = IntToDoubleDigitList(Enumerable.Range(dayStart,
                GetDaysInMonth(selectedYear, selectedMonth) - dayStart + 1));
        }
    }

    private void SetTomorrowDate()
    {
        var tomorrowDate = GetTomorrowDate();

        year.SelectedValue = tomorrowDate.Year.ToString(CultureInfo.InvariantCulture);
        month.SelectedValue = IntToDoubleDigitString(tomorrowDate.Month);
        day.SelectedValue = IntToDoubleDigitString(tomorrowDate.Day);
    }

    /// <summary>
    /// Months before tomorrow's month are excluded only when tomorrow's year is selected.
    /// </summary>
    private int GetSelectableMonthStart()
    {
        var selectedYear = GetSelectedYear();
        var tomorrowDate = GetTomorrowDate();

        if (selectedYear != tomorrowDate.Year)
        {
            return 1;
        }

        return tomorrowDate.Month;
    }

    /// <summary>
    /// Days before tomorrow's day are excluded only when both tomorrow's year and month are
    /// selected.
    /// </summary>
    private int GetSelectableDayStart()
    {
        var selectedYear = GetSelectedYear();
        var selectedMonth = GetSelectedMonth();
        var tomorrowDate = GetTomorrowDate();

        if (selectedYear != tomorrowDate.Year || selectedMonth != tomorrowDate.Month)
        {
            return 1;
        }

        return tomorrowDate.Day;
    }

    private static int GetDaysInMonth(int selectedYear, int selectedMonth)
    {
        return DateTime.DaysInMonth(selectedYear, selectedMonth);
    }
    
    private int GetSelectedYear()
    {
        // Every caller reaches this only after IsReminderDateChosen has passed, so the value is a
        // number rather than the dash.
        var selectedYear = Convert.ToInt32(year.SelectedValue, CultureInfo.InvariantCulture);
        var tomorrowDate = GetTomorrowDate();

        // Accepts tomorrow's year through that year plus VisibleYearsRange, inclusive; any other
        // value becomes tomorrow's year.
        if (!CheckIfValueInRange(selectedYear, tomorrowDate.Year, tomorrowDate.Year + VisibleYearsRange))
        {
            return tomorrowDate.Year;
        }
        
        return selectedYear;
    }
    
    private int GetSelectedMonth()
    {
        var selectedMonth = Convert.ToInt32(month.SelectedValue, CultureInfo.InvariantCulture);
        var monthStart = GetSelectableMonthStart();

        // A month before the selectable start falls back to the start, e.g. May while tomorrow is
        // in June of the chosen year gives June.
        if (!CheckIfValueInRange(selectedMonth, monthStart, 12))
        {
            return monthStart;
        }

        return selectedMonth;
    }
    
    private int GetSelectedDay()
    {
        var selectedDay = Convert.ToInt32(day.SelectedValue, CultureInfo.InvariantCulture);
        var dayStart = GetSelectableDayStart();
        var daysInMonth = GetDaysInMonth(GetSelectedYear(), GetSelectedMonth());
        
        // A day outside dayStart to the month's length falls back to dayStart, e.g. day 31 after
        // switching to April.
        if (!CheckIfValueInRange(selectedDay, dayStart, daysInMonth))
        {
            return dayStart;
        }

        return selectedDay;
    }
    
    private DateTime GetSelectedDateTime()
    {
        try
        {
            return new DateTime(GetSelectedYear(), GetSelectedMonth(), GetSelectedDay());
        }
        catch (ArgumentOutOfRangeException)
        {
            // Any combination the DateTime constructor rejects is treated as tomorrow.
            return GetTomorrowDate();
        }
    }

    private static DateTime GetTomorrowDate()
    {
        // Based on the local clock's date, so the lower bound moves at local midnight.
        return DateTime.Today.AddDays(1);
    }

    private static DateTime GetMaxSelectableDate()
    {
        // Last selectable day is 31 December of the last listed year, e.g. tomorrow in 2030 gives
        // 31 Dec 2032.
        return new DateTime(GetTomorrowDate().Year + VisibleYearsRange - 1, 12, 31);
    }

    private static IEnumerable<string> IntToDoubleDigitList(IEnumerable<int> intList)
    {
        // The leading dash keeps index 0 as "unset" and index 1 as the first real value, which the
        // handlers' SelectedIndex = 1 relies on.
        var x = intList.Select(IntToDoubleDigitString).ToList();
        x.Insert(0, Dash);
        
        return x;
    }

    private static string IntToDoubleDigitString(int item)
    {
        // Pads to at least two digits: 7 gives "07" and 2030 stays "2030".
        return item.ToString("00", CultureInfo.InvariantCulture);
    }
    
    private static bool CheckIfValueInRange(int value, int start, int end)
    {
        // Both bounds are inclusive.
        return value >= start && value <= end;
    }
    
    private bool IsReminderDateChosen()
    {
        // A date counts as chosen only when none of the three fields shows the dash.
        return year.SelectedValue.ToString() != Dash &&
               month.SelectedValue.ToString() != Dash &&
               day.SelectedValue.ToString() != Dash;
    }
}
