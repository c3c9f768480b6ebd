/*
 * Records per-file scan timings in a thread-safe dictionary keyed by path and builds a report
 * grouped by directory, plus a directory tree. FinishScan reads the dictionary directly, so it
 * needs an earlier StartScan for the same path or it throws. GenerateReport groups scans by
 * directory, builds a node for every ancestor directory, attaches each directory report to its
 * node and returns only the root nodes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calvelix.AntivirusService.Reporting;
using Calvelix.AntivirusService.Reporting.Reports;
using Calvelix.AntivirusService.RealtimeProtection.Reporting.Reports;

namespace Calvelix.AntivirusService.RealtimeProtection.Reporting
{
	public class RealtimeProtectionPerformanceReporter
	{
		private readonly ConcurrentDictionary<string, FileScan> _fileScanning;

		public RealtimeProtectionPerformanceReporter()
		{
			_fileScanning = new ConcurrentDictionary<string, FileScan>();
		}

		public void StartScan(string filePath, DateTime startTime)
		{
			var newScan = new FileScan(filePath);
			newScan.Start(startTime);

			// If the path is already present, Start is called on the existing entry and its result
			// is stored, so newScan is dropped.
			_fileScanning.AddOrUpdate(
				filePath,
				newScan,
				(key, scan) => scan.Start(startTime));
		}

		public void FinishScan(string filePath, DateTime finishTime)
		{
			_fileScanning[filePath].Finish(finishTime);
		}

		public RealtimeProtectionPerformanceReport GenerateReport()
		{
			var directoryReports = _fileScanning.Values
				.Select(scan => new FileScanReport(scan.FilePath, scan.ScanDetails))
				.GroupBy(scanReport => Path.GetDirectoryName(scanReport.FilePath))
				.Select(scanReportGroup =>
					new DirectoryScanReport(scanReportGroup.Key, scanReportGroup.ToArray()))
				.ToArray();

			var treeReports = GetTreeNodes(directoryReports);

			return new RealtimeProtectionPerformanceReport(directoryReports, treeReports);
		}

		private static ScanTreeNodeReport[] GetTreeNodes(DirectoryScanReport[] directoryReports)
		{
			var directoryNodes = new Dictionary<string, ScanTreeNodeReport>();

			foreach (var directoryReport in directoryReports)
			{
				AddNodeWithParentNodes(directoryReport.DirectoryPath, directoryNodes);
				directoryNodes[directoryReport.DirectoryPath].Report = directoryReport;
			}

			// Roots are nodes with no parent directory; for "C:\a\b" the chain C:\, C:\a, C:\a\b
			// gives one root.
			return directoryNodes.Values.Where(scanTreeNode => GetParentDirectory(scanTreeNode.DirectoryPath) == null).ToArray();
		}

		private static void AddNodeWithParentNodes(string directoryPath, Dictionary<string, ScanTreeNodeReport> directoryNodes)
		{
			// Reversed so the walk goes from the topmost ancestor down, so each parent node exists
			// before its child and sets its level; "C:\a\b" gives levels 0, 1, 2.
			foreach (var childPath in GetParentDirectoriesOrSelf(directoryPath).Reverse())
			{
				if (directoryNodes.ContainsKey(childPath))
				{
					continue;
				}

				var parentPath = GetParentDirectory(childPath) ?? string.Empty;

				directoryNodes.TryGetValue(parentPath, out var parentNode);
				// A root finds no parent node, so it gets level 0.
				var level = parentNode?.Level ?? -1;

				var childNode = new ScanTreeNodeReport(childPath, level + 1);
				directoryNodes[childPath] = childNode;

				parentNode?.AddInnerReport(childNode);
			}
		}

		private static IEnumerable<string> GetParentDirectoriesOrSelf(string childPath)
		{
			var curentPath = childPath;

			while (curentPath != null)
			{
				yield return curentPath;

				curentPath = GetParentDirectory(curentPath);
			}
		}

		private static string GetParentDirectory(string childPath)
		{
			// Null for empty input or for a root, which ends the ancestor walk.
			return string.IsNullOrEmpty(childPath) ? null : Directory.GetParent(childPath)?.FullName;
		}
	}
}
