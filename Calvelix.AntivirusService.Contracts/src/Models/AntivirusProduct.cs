/*
 * Name and executable path of an antivirus product.
 */
namespace Calvelix.AntivirusService.Contracts.Models
{
    public class AntivirusProduct
    {
        public string Name { get; set; }
        public string PathToExe { get; set; }
    }
}
