/*
 * Carries the connection text shown after a manual VPN connect; it is set once in the constructor
 * and read-only afterwards.
 */
namespace Calvelix.Features.ManualConnect.Messages
{
    public class ShowManualConnectedMessage
    {
        public ShowManualConnectedMessage(string connectionInfo)
        {
            ConnectionInfo = connectionInfo;
        }

        public string ConnectionInfo { get; }
    }
}
