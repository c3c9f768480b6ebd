/*
 * A deep link identified by a string key and executed asynchronously.
 */
namespace Calvelix.Common.DeepLinks.Links;

public interface IDeepLink
{
    string Key { get; }
    Task Execute();
}
