/*
 * Sends the analytics event that marks Acs support as resolved.
 */
namespace TelleRen.Setup.Analytics;

public interface IAcsSupportAnalytics
{
    void SendAcsSupportResolved();
}
