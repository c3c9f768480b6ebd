using Calvelix.Domain.AlternativeId.Models;
using System.Collections.Generic;

namespace Calvelix.Domain.AlternativeId.Storage;
/// <summary>
/// Stored alias profiles and phone numbers. The constructor starts both as empty lists so a new
/// instance never returns null, although the setters can still assign null.
/// </summary>
public class AlternativeIdData
{
    public IEnumerable<AlternativeIdProfile> Profiles { get; set; }
    public AlternativeIdData()
    {
        Profiles = new List<AlternativeIdProfile>();
        PhoneNumbers = new List<AlternativeIdPhoneNumber>();
    }

    public IEnumerable<AlternativeIdPhoneNumber> PhoneNumbers { get; set; }

    /// <summary>
    /// Set once the user has opened the alternative identity product.
    /// </summary>
    public bool WasAlternativeIdOpened { get; set; }
}
