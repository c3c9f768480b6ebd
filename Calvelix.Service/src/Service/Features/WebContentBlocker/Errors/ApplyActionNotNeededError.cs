/*
 * A FluentResults error that adds nothing to Error except its own type.
 */
using FluentResults;

namespace Calvelix.Service.Features.WebContentBlocker.Errors;

public class ApplyActionNotNeededError : Error;
