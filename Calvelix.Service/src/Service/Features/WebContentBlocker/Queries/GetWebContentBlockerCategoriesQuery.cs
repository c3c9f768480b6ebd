/*
 * Parameterless MediatR request whose response is a list of web content blocker categories.
 */
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Queries;

public record GetWebContentBlockerCategoriesQuery : IRequest<List<WebContentBlockerCategory>>;
