/*
 * One profile email: address, Guid, proxy address and an active flag.
 */
using System;

namespace Calvelix.Domain.AlternativeId.Models
{
    public class Email
    {
        public string EmailAddress { get; set; }
        public Guid Id { get; set; }
        public string ProxyEmail { get; set; }
        public bool IsActive { get; set; }
    }
}
