/*
 * Immutable postal address record. Every member is required and init-only, so all eight must be
 * set when it is built, and record equality compares each member by value.
 */
namespace Calvelix.Domain.AlternativeId.Models;

public record Address
{
    public required Country Country { get; init; }
    
    public required Region Region { get; init; }
    
    public required string City { get; init; }
    
    public required string AddressOne { get; init; }  

    public required string AddressTwo { get; init; }
   
    public required string Street { get; init; }
    
    public required string Apartment { get; init; }
    
    public required string Zip { get; init; }
}
