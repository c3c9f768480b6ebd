/*
 * Internal strategy contract: a single parameterless asynchronous action.
 */
namespace Calvelix.Application.Processes;

internal interface IProcessStrategy
{
    Task Execute();
}
