/*
 * Presents one in-app notification as a dialog screen, copying its fields once at construction and
 * turning the creation date into text. Opening the dialog marks it read. ActivateAsync runs
 * MarkAsRead before base activation. MarkAsRead sets IsRead, raises a property change and
 * publishes an InAppNotificationRead event with the message id. Only this view model's IsRead
 * changes here; this code does not modify the notification object passed in.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.Settings.Languages;
using Calvelix.NotificationCenter.Events;
using Calvelix.Domain.Application;

namespace Calvelix.NotificationCenter.ViewModels;

public class InAppNotificationViewModel : DialogScreen
{
    public InAppNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ILegacyDialogManager dialogManager, ICultureController cultureController,
        TimeFormatOptions timeFormatOptions, IFormatProvider currentCulture, InAppNotification notification) : base(
        eventAggregator, analyticsController, dialogManager, cultureController)
    {
        MessageId = notification.MessageId;
        Title = notification.Title;
        Subtitle = notification.Subtitle;
        // Formatted once here with the month-day-year pattern and the given culture, so a later
        // culture change does not alter this stored string.
        CreationDate = notification.CreationDate.ToString(timeFormatOptions.MonthDayYearDateFormat, currentCulture);
        HtmlContent = notification.HtmlContent;
        IsRead = notification.IsRead;
    }

    public string MessageId { get; }

    public string Title { get; }

    public string Subtitle { get; }

    public string CreationDate { get; }

    public string HtmlContent { get; }
    
    public bool IsRead { get; private set; }
    
    internal override async Task ActivateAsync()
    {
        await MarkAsRead();
        await base.ActivateAsync();
    }

    private async Task MarkAsRead()
    {
        // An already-read notification returns here, so reopening it publishes no second read
        // event.
        if (IsRead) return;
        
        IsRead = true;
        NotifyOfPropertyChange(nameof(IsRead));
        
        await EventAggregator.PublishOnUIThreadAsync(new InAppNotificationRead(MessageId));
    }
}
