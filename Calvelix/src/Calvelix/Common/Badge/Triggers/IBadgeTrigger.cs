/*
 * A per-product badge condition; StatusChanged carries no arguments, so listeners must read
 * IsActive themselves.
 */
using Calvelix.Common.Models;

namespace Calvelix.Common.Badge.Triggers;

public interface IBadgeTrigger
{
    event Action StatusChanged;
    bool IsActive { get; }
    ProductType Product { get; }
}
