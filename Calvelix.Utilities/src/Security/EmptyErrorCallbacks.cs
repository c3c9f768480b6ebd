/*
 * Error callbacks that ignore both kinds of report.
 */
namespace Calvelix.Utilities.Security;

public class EmptyErrorCallbacks : IErrorCallbacks
{
	public void OnError(Exception exception, string errorMessage)
	{
	}

	public void OnError(string errorMessage)
	{
	}
}
