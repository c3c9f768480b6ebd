/*
 * Holds the TMF files directory the driver log listener hands its trace session.
 */
namespace Calvelix.AntivirusService.Features.WebcamProtection.Logging.Options
{
	public class WebcamProtectionDriverLoggingOptions
	{
		public WebcamProtectionDriverLoggingOptions(string tmfFilesDirectory)
		{
			TmfFilesDirectory = tmfFilesDirectory;
		}

		public string TmfFilesDirectory { get; }
	}
}
