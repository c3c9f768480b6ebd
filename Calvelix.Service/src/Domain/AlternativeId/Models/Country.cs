namespace Calvelix.Domain.AlternativeId.Models
{
    /// <summary>
    /// Pairs the code with a display name.
    /// </summary>
    public class Country
    {
        /// <summary> Country ISO 3166 Alpha-2 code</summary>
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
