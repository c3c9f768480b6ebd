/*
 * Sends analytics for web content blocker settings events: turning it on or off, locking, opening
 * devices, changing categories, stopped-working and restart, save and discard, unsaved changes,
 * and editing the device name. Several methods take a bool describing the event, such as isEnabled
 * or restartingFromSettings.
 */
using Calvelix.Features.WebContentBlocker.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Features.WebContentBlocker.Analytics.Controllers;

public interface IWebContentBlockerSettingsAnalyticsController
{
    Task SendStateChangeAnalytics(bool isEnabled);
    Task Send2FaAnalytics(bool isLocked);
    Task SendOpenYourDevicesAnalytics();
    Task SendCategoryChangeAnalytics(IEnumerable<WebContentBlockerCategory> categories);
    Task SendWebContentBlockerStoppedWorkingAnalytics(bool seenFromSettings);
    Task SendRestartWebContentBlockerAnalytics(bool restartingFromSettings);
    Task SendSaveSettingsAnalytics();
    Task SendDiscardChangesAnalytics();
    Task SendUnsavedChangesAnalytics();
    Task SendBackToEditingAnalytics();
    Task SendEditDeviceNameAnalytics();
}
