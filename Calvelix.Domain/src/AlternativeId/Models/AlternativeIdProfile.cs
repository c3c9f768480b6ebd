/*
 * Immutable person profile keyed by Id, holding names, gender, birth date, an Address and a list
 * of Email values. Equality and hashing are overridden so that the Emails list is compared item by
 * item in order rather than by reference.
 */
namespace Calvelix.Domain.AlternativeId.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;

public record AlternativeIdProfile
{
    public required string FirstName { get; init; }
   
    public required string MiddleName { get; init; }
   
    public required string LastName { get; init; }
    
    public required string Gender { get; init; }
    
    public required DateTime BirthDate { get; init; }
    
    public required Address Address { get; init; }
   
    public required Guid Id { get; init; }
    
    public required List<Email> Emails { get; init; }
    
    /// <summary>
    /// Address goes through object.Equals, so two null addresses count as equal. SequenceEqual uses
    /// Email's own equality and throws if either Emails list is null.
    /// </summary>
    public virtual bool Equals(AlternativeIdProfile? other)
    {
        if (other == null)
            return false;
        
        return Id == other.Id &&
               FirstName == other.FirstName &&
               MiddleName == other.MiddleName &&
               LastName == other.LastName &&
               Gender == other.Gender &&
               BirthDate == other.BirthDate &&
               object.Equals(Address, other.Address) &&
               Emails.SequenceEqual(other.Emails);
    }
    
    public override int GetHashCode()
    {
        // HashCode.Combine takes at most eight values, so the emails are folded in one by one, in
        // the same order Equals compares them.
        var hashCode = HashCode.Combine(Id, FirstName, MiddleName, LastName, Gender, BirthDate, Address);
        return Emails.Aggregate(hashCode, HashCode.Combine);
    }
}
