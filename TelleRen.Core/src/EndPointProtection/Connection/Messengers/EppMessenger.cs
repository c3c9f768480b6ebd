namespace TelleRen.Core.EndPointProtection.Connection.Messengers;

/// <summary>
/// Runs calls on one engine feature object. The engine here shows no consent prompt, so a call
/// made with UAC runs the same way as one without.
/// </summary>
public class EppMessenger<T> : IEppMessenger<T>
{
    public EppMessenger(T client)
    {
        Client = client;
    }

    public T Client { get; }

    public void ExecuteWithoutUac(Action<T> action)
    {
        action(Client);
    }

    public void ExecuteWithUac(Action<T> action)
    {
        action(Client);
    }

    public TReturn Get<TReturn>(Func<T, TReturn> action)
    {
        return action(Client);
    }
}
