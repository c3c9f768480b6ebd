namespace Calvelix.Utilities.Registries
{
    /// <summary>
    /// Path segments for the product key under Software, joined as Software\Calvelix.
    /// </summary>
    public static class RegistryKeys
    {
        public const string Software = "Software";

        public const string Calvelix = "Calvelix";
    }
}
