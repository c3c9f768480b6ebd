/*
 * Context for the API send step: the settings plus a code string.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface ISyncSettings
{
    WebContentBlockerSettings Settings { get; }
    string Code { get; }
}
