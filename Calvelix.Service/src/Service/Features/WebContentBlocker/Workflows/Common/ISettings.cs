/*
 * Settings-only context, shared by the database save step and the category update step.
 */
using Calvelix.Service.Features.WebContentBlocker.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

public interface ISettings
{
    WebContentBlockerSettings Settings { get; }
}
