/*
 * Entry describing one trusted application by app path, icon path and name.
 */
namespace TelleRen.Persistence.Contracts.WebcamProtection;

public class TrustedApp
{
    public int Id { get; set; }

    public string AppPath { get; set; }

    public string IconPath { get; set; }

    public string Name { get; set; }
}
