using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.Infrastructure.Features.WebContentBlocker.Clients;

/// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation</exception>
public interface IWebContentBlockerHubClient
{
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task<Result> ApplyWebContentBlockerSettings(WebContentBlockerSettings settings, string code);
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task InitializeWebContentBlocker(WebContentBlockerSettings settings);
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task<Result<WebContentBlockerSettings>> GetWebContentBlockerSettings();
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task<Result<List<WebContentBlockerCategory>>> GetWebContentBlockerCategories();
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task<Result<WebContentBlockerState>> GetWebContentBlockerState();
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task RestartWebContentBlocker();
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task UpdateWebContentBlockerDeviceName(string deviceName);
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task SyncWebContentBlockerCategories();
    /// <exception cref="HubMethodCallException">May throw if underlying structure was not able execute operation for unrecognized reason</exception>
    Task SyncWebContentBlockerSetting();
}
