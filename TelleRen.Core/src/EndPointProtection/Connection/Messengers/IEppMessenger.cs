/*
 * Covariant in T, so IEppMessenger<Derived> converts to IEppMessenger<Base>.
 */
namespace TelleRen.Core.EndPointProtection.Connection.Messengers;

public interface IEppMessenger<out T>
{
    T Client { get; }
    void ExecuteWithoutUac(Action<T> action);
    void ExecuteWithUac(Action<T> action);
    TReturn Get<TReturn>(Func<T, TReturn> action);
}
