/*
 * Kill-switch contract: toggles for the kill switch, internet kill and strict mode, queries for
 * each, and the last used protocol.
 */
namespace Calvelix.Service.Settings;

public interface IKillSwitch
{
    void SetKillSwitch(bool isEnabled);

    void DisableInternetKill();

    void EnableInternetKill(int protocol);

    bool IsKillSwitchEnabled();

    bool IsInternetKillEnabled();

    bool IsStrictKillSwitchEnabled();

    void SetStrictKillSwitch(bool isStrict);

    int GetLastUsedVpnProtocol();
}
