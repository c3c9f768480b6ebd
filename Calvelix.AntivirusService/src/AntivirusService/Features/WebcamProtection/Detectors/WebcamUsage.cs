/*
 * Holds one immutable snapshot of a program's webcam use: path, optional start and stop times, and
 * a Windows Store app flag.
 */
namespace Calvelix.AntivirusService.Features.WebcamProtection.Detectors
{
	public class WebcamUsage
	{
		private readonly string path;
		private readonly long? startedUsingAt;
		private readonly long? stoppedUsingAt;
		private readonly bool isWindowsStoreApp;

		public WebcamUsage(
			string path,
			long? startedUsingAt,
			long? stoppedUsingAt,
			bool isWindowsStoreApp)
		{
			this.path = path;
			this.startedUsingAt = startedUsingAt;
			this.stoppedUsingAt = stoppedUsingAt;
			this.isWindowsStoreApp = isWindowsStoreApp;
		}

		public string Path => this.path;

		public long? StartedUsingAt => this.startedUsingAt;

		public long? StoppedUsingAt => this.stoppedUsingAt;

		public bool IsWindowsStoreApp => this.isWindowsStoreApp;

		public bool IsUsing
		{
			get
			{
				// Only a stop time of exactly 0 means in use; null compares false and reads as not
				// using.
				return StoppedUsingAt == 0;
			}
		}
	}
}
