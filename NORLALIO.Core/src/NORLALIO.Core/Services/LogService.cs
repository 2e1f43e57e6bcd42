/*
 * Posts the username and password as an anonymous object to Log and returns only the Success flag,
 * which is false when no result arrives.
 */
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class LogService
{
    public static async Task<bool> Authenticate(String username, String password)
    {
        var result = await NorlalioHttpClient.Post<ApiAuthenticateResult>("Log", new
        {
            username, password
        });
        return result?.Success ?? false;        
    }
}
