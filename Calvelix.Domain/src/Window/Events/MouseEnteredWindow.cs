/*
 * Empty marker class sent as a message; it carries no data.
 */
namespace Calvelix.Domain.Window.Events;

public class MouseEnteredWindow
{
}
