namespace TelleRen.Core.WebcamProtection.WebcamActivityReporting;

/// <summary>
/// Microsoft.Windows.SensorGroup.IMFSensorActivityMonitor  | 1.0:1:1 | IMFSensorActivityMonitor Interface
/// </summary>
public interface ISensorActivityMonitor
{
	/// <summary>
	/// Startuje camera monitor
	/// </summary>
	void StartMonitoring();

	/// <summary>
	/// Stopuje camera monitor. Tylko w celu zakończenia procesu. Nie dostarcza danych w callback IMFSensorActivitiesReport
	/// </summary>
	void StopMonitoring();
}
