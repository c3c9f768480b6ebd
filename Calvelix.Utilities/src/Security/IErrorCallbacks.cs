/*
 * Receives error reports from validation code, with or without an exception.
 */
namespace Calvelix.Utilities.Security;

public interface IErrorCallbacks
{
	void OnError(Exception exception, string errorMessage);
	void OnError(string errorMessage);
}
