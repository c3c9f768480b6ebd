/*
 * Code-and-name pair for a region within an address.
 */
namespace Calvelix.Domain.AlternativeId.Models
{
    public class Region
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
