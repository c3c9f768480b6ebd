namespace Calvelix.AntivirusService.System
{
    public enum MachineState
    {
        Active,
        Inactive
    }
}
