/*
 * MediatR request with no parameters whose response is a list of WebContentBlockerCategory models.
 */
using System.Collections.Generic;
using MediatR;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Queries;

public record GetWebContentBlockerCategoriesQuery : IRequest<List<WebContentBlockerCategory>>;
