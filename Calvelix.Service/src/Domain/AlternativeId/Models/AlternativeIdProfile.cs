/*
 * Describes one person's profile: name parts, gender, birth date, one address, a Guid identifier
 * and a list of email entries.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Domain.AlternativeId.Models
{
    public class AlternativeIdProfile
    {
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public DateTime BirthDate { get; set; }
        public Address Address { get; set; }
        public Guid Id { get; set; }     
        public List<Email> Emails { get; set; }
    }
}
