/*
 * MediatR request without parameters, answered with a single WebContentBlockerSettings model.
 */
using MediatR;
using Calvelix.Features.WebContentBlocker.Models;

namespace Calvelix.Features.WebContentBlocker.Queries;

public class GetWebContentBlockerSettingsQuery : IRequest<WebContentBlockerSettings>;
