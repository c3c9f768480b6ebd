/*
 * Runs a deep link from its string value and returns success or failure as a Result.
 */
using FluentResults;

namespace Calvelix.Common.DeepLinks.Runners;

public interface IDeepLinkRunner
{
    Task<Result> Run(string deepLinkValue);
}
