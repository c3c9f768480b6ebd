namespace TelleRen.Persistence.Contracts.Exclusions;

/// <summary>
/// One excluded file or folder; FilePath is the stored key.
/// </summary>
public class Exclusion
{
    public string FilePath { get; set; }

    public string FileName { get; set; }
}
