/*
 * Represents one directory in a tree of scan results. Each node holds its path, a depth level, an
 * optional report for the directory itself and child nodes added through AddInnerReport.
 * TotalTimeScanned adds up the whole subtree recursively on each read, and EnumerateNodes walks
 * the tree breadth-first. The tree must stay acyclic; a node added as its own descendant would
 * make both never finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Reporting.Reports
{
    [DebuggerDisplay("{" + nameof(DirectoryPath) + "}")]
    public class ScanTreeNodeReport
    {
        private readonly string _directoryPath;
        private readonly int _level;
        /// <summary>
        /// Null until Report is set; until then this directory adds zero to the time total.
        /// </summary>
        private DirectoryScanReport? _report;

        private readonly List<ScanTreeNodeReport> _innerReports = new();

        public ScanTreeNodeReport(string directoryPath, int level)
        {
            _directoryPath = directoryPath;
            _level = level;
        }

        public string DirectoryPath => _directoryPath;

        public int Level => _level;

        /// <summary>
        /// Total time was spent scanning this directory and its inner directories
        /// </summary>
        public TimeSpan TotalTimeScanned => _innerReports.SumTime(t => t.TotalTimeScanned) + (_report?.TotalTimeScanned ?? TimeSpan.Zero);

        public DirectoryScanReport? Report
        {
            get => _report;
            set => _report = value;
        }

        public IEnumerable<ScanTreeNodeReport> InnerNodes => _innerReports;

        /// <summary>
        /// Lazily yields this node first and then the nodes below it, level by level, each one
        /// after its children are queued. Example: root A with children B and C, where B has child
        /// D, yields A, B, C, D.
        /// </summary>
        public IEnumerable<ScanTreeNodeReport> EnumerateNodes()
        {
            var queue = new Queue<ScanTreeNodeReport>();

            queue.Enqueue(this);

            while (queue.Count > 0)
            {
                var directory = queue.Dequeue();

                foreach (var innerDirectory in directory.InnerNodes)
                {
                    queue.Enqueue(innerDirectory);
                }

                yield return directory;
            }
        }

        public void AddInnerReport(ScanTreeNodeReport report)
        {
            // Children are not checked for duplicates, so adding the same node twice counts its
            // time twice.
            _innerReports.Add(report);
        }
    }
}
