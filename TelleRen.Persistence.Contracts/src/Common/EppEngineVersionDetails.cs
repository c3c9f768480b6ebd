/*
 * Data record holding three version values as plain strings rather than parsed versions, plus a
 * nullable report time.
 */
using System;

namespace TelleRen.Persistence.Contracts.Common;

public class EppEngineVersionDetails
{
  public int Id { get; set; }

  public string EngineVersion { get; set; }
  public string EppVersion { get; set; }
  public string VdfVersion { get; set; }
  public DateTime? LastReportTime { get; set; }
}
