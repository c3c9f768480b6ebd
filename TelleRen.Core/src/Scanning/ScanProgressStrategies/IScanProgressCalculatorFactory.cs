/*
 * Asynchronously picks an IScanProgressCalculator for a given scan type and scan state.
 */
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Scanning.ScanProgressStrategies;

public interface IScanProgressCalculatorFactory
{
    Task<IScanProgressCalculator> Create(ScanType scanType, ScanState scanState);
}
