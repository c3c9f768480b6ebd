/*
 * Settings read from the section named by ConfigurationSection. They hold two
 * architecture-specific URLs and an installer path.
 */
namespace Calvelix.API.Options;

public class EppInstallerOptions
{
	public const string ConfigurationSection = "EppInstaller";

	public string X64Url { get; set; }
	public string X86Url { get; set; }
	public string InstallerPath { get; set; }
}
