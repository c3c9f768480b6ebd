/*
 * A parameterless asynchronous action that a deep link can perform.
 */
namespace Calvelix.Common.DeepLinks.Links;

public interface IDeepLinkAction
{
    Task Execute();
}
