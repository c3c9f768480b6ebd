/*
 * Lets subscribers receive WebcamActivityDetected payloads through the ActivityDetected event.
 */
using System;
using TelleRen.Core.Contracts.WebcamProtection.Events;

namespace TelleRen.Core.WebcamProtection.WebcamActivityReporting;

public interface ISensorActivityNotifier
{
	public event EventHandler<WebcamActivityDetected> ActivityDetected;
}
