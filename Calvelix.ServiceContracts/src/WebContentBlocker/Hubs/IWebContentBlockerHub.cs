/*
 * Declares the asynchronous operations offered for the web content blocker: starting it with a
 * settings object, applying settings together with a code string, reading its categories, settings
 * and state, restarting or stopping it, renaming the device, and syncing categories and settings.
 */
using FluentResults;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.ServiceContracts.WebContentBlocker.Hubs;

public interface IWebContentBlockerHub
{
    Task InitializeWebContentBlocker(WebContentBlockerSettings settings);

    Task ApplyWebContentBlockerSettings(WebContentBlockerSettings settings, string code);

    Task<List<WebContentBlockerCategory>> GetWebContentBlockerCategories();

    Task<WebContentBlockerSettings> GetWebContentBlockerSettings();

    Task<WebContentBlockerState> GetWebContentBlockerState();

    Task RestartWebContentBlocker();

    Task StopWebContentBlocker();

    Task UpdateWebContentBlockerDeviceName(string deviceName);

    Task SyncWebContentBlockerCategories();

    Task SyncWebContentBlockerSetting();
}
