/*
 * Base class for the installer's command handlers. Each subclass implements Execute for one
 * command and is given the driver INF path. It uses the protected static helpers to check that the
 * file exists and to build the driver setup and webcam device manager objects it works through.
 */
using NLog;
using TelleRen.DeviceCommunication.Webcam.Management;
using TelleRen.DeviceCommunication.Webcam.Setup;
using Calvelix.Utilities.FileSystem;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Registries;
using System;
using System.IO;

namespace TelleRen.WebcamProtection.Installer.CommandHandlers
{
    public abstract class CommandHandlerBase
    {
        public abstract bool Execute(string driverInfFilePath);

        protected static void EnsureDriverInfExists(string driverInfFilePath)
        {
            // This throws rather than returning false. Each handler shown catches the exception
            // and returns false.
            if (!File.Exists(driverInfFilePath))
            {
                throw new ArgumentException($"Driver inf file is missing at: {driverInfFilePath}");
            }
        }

        protected static IWebcamDriverSetup CreateDriverSetup(string driverInfFilePath)
        {
            return new WebcamDriverSetup(
                new DriverSetupOptions(driverInfFilePath),
                new DriverSetupControl(),
                new RegistryProvider(),
                new DriverProvider(),
                new FileSystemService());
        }

        protected static IWebcamDeviceManager CreateWebcamDeviceManager()
        {
            return new WebcamDeviceManager(new DeviceControl());
        }
    }
}
