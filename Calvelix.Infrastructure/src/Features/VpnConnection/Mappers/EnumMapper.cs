namespace Calvelix.Infrastructure.Features.VpnConnection.Mappers;

/// <summary>
/// The domain and service contract enums name their members alike; a member is carried over by
/// name, and one that the other side lacks becomes the fallback.
/// </summary>
internal static class EnumMapper
{
    public static TTo MapByName<TFrom, TTo>(TFrom value, TTo fallback)
        where TFrom : struct, Enum
        where TTo : struct, Enum =>
        Enum.TryParse<TTo>(value.ToString(), out var mapped) ? mapped : fallback;
}
