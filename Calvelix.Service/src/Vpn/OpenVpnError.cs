/*
 * Immutable pair of an error type and a message that must not be null or empty.
 */
namespace Calvelix.Vpn
{
    public class OpenVpnError
    {
        readonly OpenVpnErrorType type;
        readonly string errorMessage;

        public OpenVpnError(OpenVpnErrorType errorType, string errorMessage)
        {
            VerifyArgs.NotNullOrEmpty(errorMessage, nameof(errorMessage));
            this.type = errorType;
            this.errorMessage = errorMessage;
        }

        public OpenVpnErrorType ErrorType => type;

        public string ErrorMessage => errorMessage;
    }
}
