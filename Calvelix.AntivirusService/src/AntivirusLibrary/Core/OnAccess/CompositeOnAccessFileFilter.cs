using System.Collections.Generic;
using System.Linq;
using Calvelix.AntivirusService.Contracts.Models.Reporting;

namespace Calvelix.AntivirusLibrary.Core.OnAccess
{
    /// <summary>
    /// Filters out the resulted <b>on access</b> scan report.
    /// The order of execution is according to <see cref="IReadOnlyCollection{T}"/> `filters`.
    /// As soon as any of the filter returns <c>true</c> - it returns
    /// immediately.
    /// </summary>
    public class CompositeOnAccessFileFilter : IOnAccessFileFilter
    {
        private readonly IReadOnlyCollection<IOnAccessFileFilter> _filters;

        public CompositeOnAccessFileFilter(IReadOnlyCollection<IOnAccessFileFilter> filters)
        {
            _filters = filters;
        }

        public bool ShouldBeIgnored(OnAccessScanReport report)
        {
            // Any short-circuits: once one filter returns true, the later ones are not called.
            // Stateful filters placed further down therefore see fewer reports. An empty list
            // ignores nothing.
            return _filters.Any(f => f.ShouldBeIgnored(report));
        }
    }
}
