// Stand-in for the MessageRpc.Net package (IMessenger), which NuGet does not serve here.
// The code only holds a messenger and hands it to the engine SDK's feature objects, which ask it
// whether the link to the other side is up before each call.
namespace MessageRpc.Net
{
    public interface IMessenger
    {
        bool IsConnected { get; }
    }
}
