/*
 * Contract for applying web content blocker settings, with success or failure reported as a
 * FluentResults result.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Services;

public interface IWebContentBlockerService
{
    Task<Result> ApplyWebContentBlockerSettings(WebContentBlockerSettings settings);
}
