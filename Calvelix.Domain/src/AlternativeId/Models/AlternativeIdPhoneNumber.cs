/*
 * Phone-number record with settable properties; its record equality compares all six, so changing
 * any property changes equality and hash.
 */
using System;

namespace Calvelix.Domain.AlternativeId.Models;

public record AlternativeIdPhoneNumber
{
    public Guid Id {  get; set; }

    public string Country { get; set; }

    public string Number { get; set; }

    public bool IsPaused { get; set; }

    public Guid UserId { get; set; }

    public bool ChangeAvailable { get; set; }
}
