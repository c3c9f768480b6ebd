/*
 * Code-behind for the connection rating view; its constructor does nothing.
 */
namespace Calvelix.HomeTips.Views;

public partial class ConnectionRatingView
{
    public ConnectionRatingView()
    {
    }
}
