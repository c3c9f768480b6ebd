/*
 * Builds a plain-text summary of every video controller that WMI reports through
 * Win32_VideoController. Each adapter adds a fixed set of labelled lines read from its properties.
 * Any exception during the query or the enumeration is logged and replaced by a notice line. The
 * method therefore always returns text that starts with the "GPU Info" header, and the text is
 * partial if the failure came partway through.
 */
using System;
using System.Management;
using System.Text;
using NLog;

namespace BrivaRia.Managers.Diagnostics
{
    public class GpuManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public string CollectGpuInfo()
        {
            Logger.Info("Collecting GPU info");
            var gpuInfo = new StringBuilder("GPU Info\n");
            try
            {
                using (var videoSearcher =
                    new ManagementObjectSearcher("SELECT * FROM Win32_VideoController"))
                {
                    foreach (var o in videoSearcher.Get())
                    {
                        // Each enumerated ManagementObject is disposed at the end of its own
                        // iteration, while the searcher is disposed by the outer using block.
                        using var displayAdapter = o;
                        // A null property interpolates as an empty string, so an adapter with
                        // unset fields still produces every labelled line, only with nothing after
                        // the colon.
                        gpuInfo.AppendLine($"Caption: {displayAdapter["Caption"]}");
                        gpuInfo.AppendLine($"CurrentBitsPerPixel: {displayAdapter["CurrentBitsPerPixel"]}");
                        gpuInfo.AppendLine($"CurrentNumberOfColors: {displayAdapter["CurrentNumberOfColors"]}");
                        gpuInfo.AppendLine($"CurrentRefreshRate: {displayAdapter["CurrentRefreshRate"]}");
                        gpuInfo.AppendLine($"CurrentHorizontalResolution: {displayAdapter["CurrentScanMode"]}");
                        gpuInfo.AppendLine($"DeviceID: {displayAdapter["DeviceID"]}");
                        // AdapterRAM is printed as the raw number WMI returns, with no unit
                        // conversion.
                        gpuInfo.AppendLine($"Device Memory: {displayAdapter["AdapterRAM"]}");
                        gpuInfo.AppendLine($"Device Memory: {displayAdapter["VideoMemoryType"]}");
                        gpuInfo.AppendLine($"Monochrome: {displayAdapter["Monochrome"]}");
                        gpuInfo.AppendLine($"VideoProcessor: {displayAdapter["VideoProcessor"]}");
                        gpuInfo.AppendLine($"Video Mode Description: {displayAdapter["VideoModeDescription"]}");
                        gpuInfo.AppendLine($"Driver Version: {displayAdapter["DriverVersion"]}");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "Could not collect GPU info");
                gpuInfo.AppendLine("Unable to collect GPU info");
            }

            return gpuInfo.ToString();
        }
    }
}
