using Calvelix.Domain.Settings;
using NSubstitute;

namespace Calvelix.Domain.Tests;

internal static class TestSettings
{
    /// <summary>
    /// The real settings storage over an in-memory user settings record, as the app joins it to
    /// its LiteDB store.
    /// </summary>
    public static SettingsStorage Over(UserSettings settings)
    {
        var store = Substitute.For<IUserSettingsStorage>();
        store.GetUserSettings(Arg.Any<Action>()).Returns(settings);
        return new SettingsStorage(store, Substitute.For<IUserSettingsRegistryRepository>());
    }
}
