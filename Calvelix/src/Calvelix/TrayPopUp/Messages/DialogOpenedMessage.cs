/*
 * Empty marker message; its type alone signals that a dialog opened.
 */
namespace Calvelix.TrayPopUp.Messages;

public class DialogOpenedMessage
{
}
