/*
 * Loads and saves the complete ServiceSettings object as a single unit.
 */
using Calvelix.Service.Settings;

namespace Calvelix.Service.Persistence;

public interface ISettingsStorage
{
    ServiceSettings Get();

    void Save(ServiceSettings settings);
}
