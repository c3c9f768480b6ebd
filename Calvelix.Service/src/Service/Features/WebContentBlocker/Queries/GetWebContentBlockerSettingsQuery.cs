/*
 * Parameterless MediatR request whose response is the web content blocker settings object.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Queries;

public record GetWebContentBlockerSettingsQuery : IRequest<WebContentBlockerSettings>;
