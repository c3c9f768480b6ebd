/*
 * Contract that maps raw command-line arguments to the arguments of a setup program command.
 */
namespace Calvelix.Utilities.Windows.Parsing
{
	public interface ICommandLineArgumentsParser
	{
		public string[] ParseSetupProgramCommandArguments(string[] args);
	}
}
