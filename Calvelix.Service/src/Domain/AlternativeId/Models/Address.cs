/*
 * Postal address of a profile: country and region are small code-and-name objects, while the
 * remaining parts are free-form strings.
 */
namespace Calvelix.Domain.AlternativeId.Models
{
    public class Address
    {
        public Country Country { get; set; }
        public Region Region { get; set; }
        public string City { get; set; }
        public string AddressOne { get; set; }
        public string AddressTwo { get; set; }
        public string Street { get; set; }
        public string Apartment { get; set; }
        public string Zip { get; set; }
    }
}
