/*
 * Progress event that pairs the file being scanned now with the running count of scanned files.
 */
namespace TelleRen.Core.Contracts.Scanning.Events
{
	public class ScanStatisticsChanged
	{
		public ScanStatisticsChanged(string currentFilePath, long filesScannedCount)
		{
			CurrentFilePath = currentFilePath;
			FilesScannedCount = filesScannedCount;
		}
		
		public string CurrentFilePath { get; }
		public long FilesScannedCount { get; }
	}
}
