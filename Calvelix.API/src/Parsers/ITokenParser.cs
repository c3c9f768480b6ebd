using System.IdentityModel.Tokens.Jwt;

namespace Calvelix.API.Parsers;

public interface ITokenParser
{
    /// <summary>
    /// Follows the Try pattern; read parsedToken only when this returns true.
    /// </summary>
    bool TryParseToken(string token, out JwtSecurityToken parsedToken);
}
