/*
 * Finds the processes that currently hold a webcam by reading each user's camera capability access
 * records from the registry. GetProcessesCurrentlyUsingWebcam lists the user hives and opens each
 * user's capability key. It builds one WebcamUsage per packaged app entry and one per NonPackaged
 * program entry, keeps those flagged IsUsing, and turns them into ProcessDetails through the
 * process provider. Failures are caught at three levels: all hives, a single user, and a single
 * process lookup. Each is logged and yields an empty list or a dropped entry.
 */
using Microsoft.Win32;
using NLog;
using Calvelix.Utilities;
using Calvelix.Utilities.Registries;
using Calvelix.Utilities.SystemProcesses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Detectors;

public class CameraCapabilityRegistryWebcamInUseDetector : IWebcamInUseDetector
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly IRegistryProvider _registryProvider;
    private readonly IProcessProvider _processProvider;

    public CameraCapabilityRegistryWebcamInUseDetector(IRegistryProvider registryProvider, IProcessProvider processProvider)
    {
        _registryProvider = registryProvider;
        _processProvider = processProvider;
    }

    public ProcessDetails[] GetProcessesCurrentlyUsingWebcam()
    {
        // Usages whose process lookup failed come back as null and are filtered out here.
        return GetWebcamUsages()
            .Where(webcamUsage => webcamUsage.IsUsing)
            .Select(GetProcessDetails)
            .Where(processDetails => processDetails != null)
            .ToArray();
    }

    private IEnumerable<WebcamUsage> GetWebcamUsages()
    {
        try
        {
            // The subkey names under the users root are passed on as user names to open each hive.
            using (IRegistryWrapper userRegistry = _registryProvider.Users())
            {
                // ToArray forces the lazy SelectMany to run while the wrapper is still open;
                // returning the query itself would enumerate it after disposal.
                return userRegistry.GetSubRegistryNames()
                    .SelectMany(FindWebcamUsages)
                    .ToArray();
            }
        }
        catch (Exception exception)
        {
            Logger.Error(exception, "Failed to retrieve WebcamUsages");
            return Array.Empty<WebcamUsage>();
        }
    }

    private IEnumerable<WebcamUsage> FindWebcamUsages(string userName)
    {
        try
        {
            using (IRegistryWrapper userRegistry = _registryProvider.User(userName))
            {
                // Users without the capability key contribute nothing instead of throwing on the
                // open.
                return userRegistry.HasSubRegistry(CameraCapabilityAccessManagerRegistry.Constants.CameraCapabilityAccessManagerRegistryName)
                    ? GetWebcamUsages(userRegistry)
                    : Array.Empty<WebcamUsage>();
            }
        }
        catch (Exception exception)
        {
            // An exception anywhere in one user's entries, including a bad value cast, drops that
            // user's whole list but not other users'.
            Logger.Error(exception, $"Failed to retrieve WebcamUsage for user {userName} ");
            return Array.Empty<WebcamUsage>();
        }
    }

    private IEnumerable<WebcamUsage> GetWebcamUsages(IRegistryWrapper userRegistry)
    {
        using (IRegistryWrapper cameraCapabilityAccessManagerRegistry = userRegistry.OpenSubRegistry(CameraCapabilityAccessManagerRegistry.Constants.CameraCapabilityAccessManagerRegistryName, false))
        using (IRegistryWrapper globalCapabilityRegistry = cameraCapabilityAccessManagerRegistry.OpenSubRegistry(CameraCapabilityAccessManagerRegistry.Constants.NonPackagedSubRegistryName, false))
        {
            // Direct subkeys other than the NonPackaged subkey are treated as store app entries.
            // Entries under the NonPackaged subkey are ordinary programs identified by path.
            IEnumerable<WebcamUsage> webExperiences = cameraCapabilityAccessManagerRegistry.GetSubRegistryNames()
                .Where(sr => sr != CameraCapabilityAccessManagerRegistry.Constants.NonPackagedSubRegistryName)
                .Select(registryNamePart => GetWebcamUsage(cameraCapabilityAccessManagerRegistry, registryNamePart, true))
                .ToArray();

            // Both lists are materialised inside the using blocks so the registry wrappers are
            // still open while their subkeys are read.
            IEnumerable<WebcamUsage> normal = globalCapabilityRegistry.GetSubRegistryNames()
                .Select(registryNamePart => GetWebcamUsage(globalCapabilityRegistry, registryNamePart, false))
                .ToArray();

            return webExperiences.Concat(normal).Where(webcamUsage => webcamUsage != null);
        }
    }

    private static WebcamUsage GetWebcamUsage(IRegistryWrapper webCamRegistry, string registryNamePart, bool isWindowsStoreApp)
    {
        using (IRegistryWrapper cameraAccessSettingsRegistry = webCamRegistry.OpenSubRegistry(registryNamePart, false))
        {
            // The wrapper name is a full key path, so only the segment after the final backslash
            // is kept.
            string lastRegistryPart = cameraAccessSettingsRegistry.Name.SplitOnLast('\\').Last();
            // For packaged apps the part before the last underscore is kept, e.g. "App.Name_xyz"
            // gives "App.Name". Program entries encode a path with '#', e.g. "C:#Tools#cam.exe"
            // becomes "C:\Tools\cam.exe".
            string processName = isWindowsStoreApp
                ? lastRegistryPart.SplitOnLast('_').First()
                : lastRegistryPart.Replace("#", "\\");

            // A null object casts to a null long?, so a missing timestamp stays null rather than
            // failing.
            long? lastUsedTimeStart = (long?) cameraAccessSettingsRegistry.GetValue("LastUsedTimeStart");
            long? lastUsedTimeStop = (long?) cameraAccessSettingsRegistry.GetValue("LastUsedTimeStop");

            return new WebcamUsage(processName, lastUsedTimeStart, lastUsedTimeStop, isWindowsStoreApp);
        }
    }

    private ProcessDetails GetProcessDetails(WebcamUsage webcamUsage)
    {
        try
        {
            // For store apps Path holds the package name, so they are looked up by name; other
            // entries are looked up by executable path.
            var processDetails = webcamUsage.IsWindowsStoreApp ? _processProvider.GetWindowsStoreProcessDetailsByName(webcamUsage.Path) : _processProvider.GetProcessDetailsByPath(webcamUsage.Path);
            return processDetails.IsSuccess ? processDetails.Value : null;
        }
        catch (Exception exception)
        {
            Logger.Error(exception, "Failed when getting WebcamUsage process details");
            return null;
        }
    }
}
