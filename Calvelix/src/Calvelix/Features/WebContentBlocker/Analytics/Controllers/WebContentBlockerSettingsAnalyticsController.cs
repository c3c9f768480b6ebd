/*
 * Turns web content blocker settings actions into analytics calls. Each method picks an event kind
 * (button click, settings change, notification or screen view) together with a fixed action and
 * label. The class holds no state, and every method awaits one call on the shared analytics
 * controller. The save-changes dialog events all use the web_content_blocker_save_changes action
 * and differ only by label or event kind.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Analytics;
using Calvelix.Features.WebContentBlocker.Analytics.Mappers;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Analytics.Controllers;

public class WebContentBlockerSettingsAnalyticsController : IWebContentBlockerSettingsAnalyticsController
{
    private readonly IAnalyticsController _analyticsController;

    public WebContentBlockerSettingsAnalyticsController(IAnalyticsController analyticsController)
    {
        _analyticsController = analyticsController;
    }

    public async Task SendStateChangeAnalytics(bool isEnabled)
    {
        // The toggle state becomes the label on or off under the web_content_blocker button
        // action.
        var label = isEnabled ? "on" : "off";
        await _analyticsController.TriggerButtonClickEvent("web_content_blocker", label);
    }

    public async Task Send2FaAnalytics(bool isLocked)
    {
        // Locking is sent as a settings change, not a button click: true gives lock_settings and
        // false gives unlock_settings.
        var label = isLocked ? "lock_settings" : "unlock_settings";
        await _analyticsController.TriggerSettingsChangeEvent(new EventData { Action = "web_content_blocker", Label = label });
    }

    public async Task SendOpenYourDevicesAnalytics()
    {
        await _analyticsController.TriggerButtonClickEvent("web_content_blocker", "your_devices");
    }

    public async Task SendCategoryChangeAnalytics(IEnumerable<WebContentBlockerCategory> categories)
    {
        // The label joins the category slugs with a pipe and is null when no category has a
        // non-blank slug.
        await _analyticsController.TriggerSettingsChangeEvent(new EventData { Action = "web_content_blocker", Label = categories.ToAnalyticsLabel() });
    }

    public async Task SendWebContentBlockerStoppedWorkingAnalytics(bool seenFromSettings)
    {
        // Uses the same label pair as the restart method below but sends a notification event.
        // seenFromSettings true picks stopped_working_restart, and false picks the _global
        // variant.
        await _analyticsController.TriggerNotificationEvent("web_content_blocker_error", seenFromSettings ? "stopped_working_restart" : "stopped_working_restart_global");
    }

    public async Task SendRestartWebContentBlockerAnalytics(bool restartingFromSettings)
    {
        await _analyticsController.TriggerButtonClickEvent("web_content_blocker_error", restartingFromSettings ? "stopped_working_restart" : "stopped_working_restart_global");
    }

    public async Task SendSaveSettingsAnalytics()
    {
        await _analyticsController.TriggerButtonClickEvent("web_content_blocker_save_changes", "save");
    }

    public async Task SendDiscardChangesAnalytics()
    {
        await _analyticsController.TriggerButtonClickEvent("web_content_blocker_save_changes", "discard_changes");
    }

    public async Task SendUnsavedChangesAnalytics()
    {
        await _analyticsController.TriggerScreenViewEvent("web_content_blocker_save_changes");
    }

    public async Task SendBackToEditingAnalytics()
    {
        await _analyticsController.TriggerButtonClickEvent("web_content_blocker_save_changes", "close");
    }

    public async Task SendEditDeviceNameAnalytics()
    {
        await _analyticsController.TriggerButtonClickEvent("web_content_blocker", "edit_device_name");
    }
}
