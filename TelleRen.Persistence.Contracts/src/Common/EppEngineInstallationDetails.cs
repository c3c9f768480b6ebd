/*
 * Data record of an installation outcome: an integer exit code and a non-nullable finish time.
 */
using System;

namespace TelleRen.Persistence.Contracts.Common;

public class EppEngineInstallationDetails
{
  public int Id { get; set; }
  public int InstallationExitCode { get; set; }
  public DateTime FinishedAt { get; set; }
}
