/*
 * A marker message that holds no data; only its type matters.
 */
namespace TelleRen.Setup.Messages;

public class ShowAntivirusSetupStart
{
}
