using Microsoft.Win32;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Driver;
using Calvelix.Utilities.Registries;

namespace TelleRen.DeviceCommunication.Webcam.Authentication;

/// <summary>
/// Hands the driver a fresh token through its service's Parameters key before each connection;
/// the token carries the current process id, so the driver can tell which process may open it.
/// </summary>
public class RegistryAuthenticator : IAuthenticator
{
    private const string TokenValueName = "Token";
    private const string ParametersRegistryPath = @"System\CurrentControlSet\Services\" + DriverConstants.DriverName + @"\Parameters";

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly ITokenGenerator _tokenGenerator;
    private readonly IRegistryProvider _registryProvider;

    public RegistryAuthenticator(ITokenGenerator tokenGenerator, IRegistryProvider registryProvider)
    {
        _tokenGenerator = tokenGenerator;
        _registryProvider = registryProvider;
    }

    /// <summary>
    /// Any failure, including a missing right to write the key, gives false.
    /// </summary>
    public bool Authenticate()
    {
        try
        {
            using var localMachine = _registryProvider.LocalMachine();
            using var parametersKey = localMachine.OpenOrCreateSubRegistry(ParametersRegistryPath, writable: true);
            var result = parametersKey.SetValue(TokenValueName, _tokenGenerator.Generate(), RegistryValueKind.Binary);
            if (result.IsFailed)
            {
                _logger.Warn($"Failed to write driver token: {string.Join(", ", result.Errors)}");
            }

            return result.IsSuccess;
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to authenticate with the webcam driver");
            return false;
        }
    }
}
