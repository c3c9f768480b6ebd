/*
 * Wraps ReadJwtToken in a try-pattern, so a null or unreadable token gives false and a null out
 * value instead of an exception.
 */
using System.IdentityModel.Tokens.Jwt;

namespace Calvelix.API.Parsers;

public class JwtTokenParser : ITokenParser
{
    private readonly JwtSecurityTokenHandler _jwtSecurityTokenHandler;

    public JwtTokenParser()
    {
        _jwtSecurityTokenHandler = new JwtSecurityTokenHandler();
    }

    public bool TryParseToken(string token, out JwtSecurityToken parsedToken)
    {
        parsedToken = null;
        if (token == null)
        {
            return false;
        }
        
        try
        {
            // ReadJwtToken only decodes the token and checks neither its signature nor its
            // lifetime.
            parsedToken = _jwtSecurityTokenHandler.ReadJwtToken(token);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
