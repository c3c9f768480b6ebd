using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IQuarantineClient
{
    Task<List<QuarantineItem>> GetItems();
    /// <summary>
    /// When asked, restoring also adds the item to the exclusion list.
    /// </summary>
    Task Restore(string item, string destinationPath, bool addToExclusionList);
    Task Remove(string item);
}

public interface IQuarantineNotifier
{
    event EventHandler<QuarantineItem> ItemAdded;
    event EventHandler<string> ItemRemoved;
}
