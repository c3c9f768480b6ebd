/*
 * Renders a realtime protection performance report as one HTML string built with the Html tag
 * helpers. Format stacks four sections separated by line breaks: totals, a collapsible table of
 * the longest-scanned files, a collapsible table of directories, and a nested tree of collapsible
 * blocks for each scan tree root. Tree rendering first gives every node its own tag, then nests
 * child tags, then appends file entries, so each node lists its subdirectories before its files.
 * Every percentage is measured against the report's total scanning time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calvelix.AntivirusService.RealtimeProtection.Reporting.Reports;
using Calvelix.AntivirusService.Reporting.Formatters;
using Calvelix.AntivirusService.Reporting.Formatters.HtmlTags;
using Calvelix.AntivirusService.Reporting.Reports;

namespace Calvelix.AntivirusService.RealtimeProtection.Reporting.Formatters
{
    public class HtmlReportFormatter : IReportFormatter
    {
        /// <summary>
        /// Shared inline style for the timing badges next to tree nodes and files; it is static and
        /// only read, so every badge gets the same border.
        /// </summary>
        private static readonly Dictionary<string, string> DirectFileInfoBorder = new Dictionary<string, string>
        {
            {"border", "1px solid gray"},
            {"border-radius", "3px"},
        };

        public string Format(RealtimeProtectionPerformanceReport report)
        {
            return Html
                .Div()
                .WithChild(CreateOverviewPerformanceTag(report))
                .WithChild(Html.Br())
                .WithChild(CreateOverviewTopLongestScannedFilesTag(report))
                .WithChild(Html.Br())
                .WithChild(CreateOverviewScannedDirectoriesTag(report))
                .WithChild(Html.Br())
                .WithChild(CreateDetailedScanTreeTag(report))
                .ToString();
        }

        private static ITag CreateOverviewPerformanceTag(RealtimeProtectionPerformanceReport report)
        {
            return Html.Div(
                    Html.Header4("Overview performance"),
                    Html.Div().WithChild($"Total files scanned: {report.TotalFilesScanned}"),
                    Html.Div().WithChild($"Total time was scanning <i>(CPU time)</i>: { report.TotalTimeWasScanning}")
                );
        }

        /// <summary>
        /// Rows follow the order of TopLongestScannedFiles, which the report already sorts by
        /// descending time and caps at 100; the summary count is the size of that list.
        /// </summary>
        private static ITag CreateOverviewTopLongestScannedFilesTag(RealtimeProtectionPerformanceReport report)
        {
            var table = Html
                .Table()
                .WithAttribute("border", "1")
                .WithChild(Html.Tr(
                    Html.Th("File Path"),
                    Html.Th("CPU Time"),
                    Html.Th("Times scanned")
                ));

            foreach (var fileInfo in report.TopLongestScannedFiles)
            {
                table.WithChild(Html.Tr(
                    Html.Td(fileInfo.FilePath),
                    Html.Td(fileInfo.TotalTimeWasScanning.ToString("h\\:mm\\:ss\\.fff")),
                    Html.Td(fileInfo.TotalTimesScanned)
                ));
            }

            return Html
                .Div()
                .WithChild(Html.Details()
                    .WithChild(Html.Summary($"100 longest scanned files of {report.TopLongestScannedFiles.Count}"))
                    .WithChild(table)
                );
        }

        private static ITag CreateOverviewScannedDirectoriesTag(RealtimeProtectionPerformanceReport report)
        {
            var table = Html
                .Table()
                .WithAttribute("border", "1")
                .WithChild(Html.Tr(
                    Html.Th("Directory Path"),
                    Html.Th("CPU Time"),
                    Html.Th("Files scanned")
                ));

            foreach (var directoryReport in report.DirectoryReports)
            {
                table.WithChild(Html.Tr(
                    Html.Td(directoryReport.DirectoryPath),
                    Html.Td(directoryReport.TotalTimeScanned.ToString("h\\:mm\\:ss\\.fff")),
                    Html.Td(directoryReport.TotalFilesScanned)
                ));
            }

            return Html
                .Div().WithChild(
                    Html.Details()
                        .WithChild(Html.Summary("All scanned directories"))
                        .WithChild(table)
                );
        }

        private static ITag CreateDetailedScanTreeTag(RealtimeProtectionPerformanceReport report)
        {
            return Html
                .Div()
                .WithChildren(report
                    .TreeReports
                    .Select(node => BuildScanNodeHtmlTag(report, node))
                    .ToArray()
                );
        }

        /// <summary>
        /// Renders one tree root: every node first gets its own collapsible tag keyed by the node,
        /// so the later passes can link tags without rebuilding them. ToDictionary throws if
        /// EnumerateNodes yields the same node twice, and the lookups below need every inner node
        /// to be among the enumerated ones.
        /// </summary>
        private static ITag BuildScanNodeHtmlTag(
            RealtimeProtectionPerformanceReport report,
            ScanTreeNodeReport rootScanTreeNode)
        {
            var scanTreeNodeToTagMap = rootScanTreeNode
                .EnumerateNodes()
                .ToDictionary(node => node, node => BuildScanNodeHtmlTag(node, report.TotalTimeWasScanning));

            // Nesting runs before file entries are added; in the other order, files would be
            // listed ahead of subdirectories inside each node.
            AddChildScanTreeNodes(scanTreeNodeToTagMap);
            AddAdditionalDataTags(scanTreeNodeToTagMap, report.TotalTimeWasScanning);

            return scanTreeNodeToTagMap[rootScanTreeNode];
        }

        private static void AddChildScanTreeNodes(Dictionary<ScanTreeNodeReport, HtmlTag> scanTreeNodeToTagMap)
        {
            foreach (var scanTreeNodePair in scanTreeNodeToTagMap)
            {
                var tag = scanTreeNodePair.Value;

                // Children are placed heaviest first; because each tag is shared through the map,
                // a child's own children and files still appear under it when they are added in a
                // later iteration or pass.
                foreach (var childNode in scanTreeNodePair.Key.InnerNodes.OrderByDescending(node => node.TotalTimeScanned))
                {
                    tag.WithChild(scanTreeNodeToTagMap[childNode]);
                }
            }
        }

        private static void AddAdditionalDataTags(
            Dictionary<ScanTreeNodeReport, HtmlTag> scanTreeNodeToTagMap,
            TimeSpan totalTimeWasScanning)
        {
            // Only nodes with a Report carry file entries; nodes without one show only their
            // subdirectories.
            foreach (var scanTreeNodePair in scanTreeNodeToTagMap.Where(node => node.Key.Report != null))
            {
                var tag = scanTreeNodePair.Value;

                foreach (var fileReport in scanTreeNodePair.Key.Report.FileReports)
                {
                    tag.WithChild(CreateFileHtmlTag(fileReport, totalTimeWasScanning));
                }
            }
        }

        /// <summary>
        /// Builds one node's block holding just its summary line; top-level nodes (Level 0) get a
        /// thicker border.
        /// </summary>
        private static HtmlTag BuildScanNodeHtmlTag(ScanTreeNodeReport scanNode, TimeSpan totalTimeWasScanning)
        {
            var fileName = GetDirectoryName(scanNode.DirectoryPath);
            var perfomanceInfo = GetPerformanceInfo(scanNode.TotalTimeScanned, totalTimeWasScanning);

            return Html
                .Details()
                .WithStyle("border", scanNode.Level == 0 ? "2px solid red" : "1px solid red")
                .WithChild(Html.Summary(fileName).WithChild(
                        Html.Inline(perfomanceInfo)
                            .WithStyle(DirectFileInfoBorder)
                    )
                    .WithStyle("font-size", "1.75em")
                );
        }

        /// <summary>
        /// File entries also show how many times the file was scanned, passed on to the timing
        /// text.
        /// </summary>
        private static HtmlTag CreateFileHtmlTag(
            FileScanReport fileFileReport,
            TimeSpan totalTimeWasScanning)
        {
            var fileName = GetDirectoryName(fileFileReport.FilePath);
            var perfomanceInfo = GetPerformanceInfo(
                fileFileReport.TotalTimeWasScanning,
                totalTimeWasScanning,
                fileFileReport.TotalTimesScanned);

            return Html.Div()
                .WithStyle("font-size", "1.15em")
                .WithChild(new ValueTag(fileName))
                .WithChild(Html.Inline(perfomanceInfo)
                    .WithStyle(DirectFileInfoBorder)
                );
        }

        /// <summary>
        /// Returns the last path segment for files and directories alike; when that is empty, as
        /// for a path ending in a separator such as C:\, the whole path is returned instead.
        /// </summary>
        private static string GetDirectoryName(string fullName)
        {
            var directoryName = Path.GetFileName(fullName);

            if (!string.IsNullOrEmpty(directoryName))
            {
                return directoryName;
            }

            return fullName;
        }

        /// <summary>
        /// Builds the timing text from a node or file time and the report total. For 1.5 s out of 6
        /// s with 3 scans it gives 1.500 sec. &lt;b&gt;25% of all&lt;/b&gt;, times scanned: 3,
        /// because the percent format multiplies the 0.25 ratio by 100 and drops trailing zeros;
        /// without timesScanned the last part is empty. A zero total makes the double division
        /// yield NaN or infinity rather than throw.
        /// </summary>
        private static string GetPerformanceInfo(TimeSpan totalTimeWasScanning, TimeSpan globalTimeWasScanning, int? timesScanned = null)
        {
            var totalTimeWasScaninngInSeconds = totalTimeWasScanning.TotalSeconds;
            var percentOfscanTime = totalTimeWasScanning.TotalSeconds / globalTimeWasScanning.TotalSeconds;
            var timesScannedString = timesScanned == null ? string.Empty : $", times scanned: {timesScanned}";

            return $"{totalTimeWasScaninngInSeconds:0.000} sec. <b>{percentOfscanTime:0.##%} of all</b>{timesScannedString}";
        }
    }
}
