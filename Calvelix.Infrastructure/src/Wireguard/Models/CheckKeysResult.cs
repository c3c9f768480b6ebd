/*
 * Outcomes of a key check: existing keys valid, new keys generated, or generation failed.
 */
namespace Calvelix.Infrastructure.Wireguard.Models;

public enum CheckKeysResult
{
    ExistingKeysAreValid,

    NewKeysGenerated,

    NewKeysGenerationFailed
}
