/*
 * Posts the username and password as an ApiAuthenticateRequest body and returns the whole
 * authentication result, not just a success flag.
 */
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class AppUserService
{
    public static async Task<ApiAuthenticateResult?> Authenticate(string username, string password)
    {
        return await NorlalioHttpClient.Post<ApiAuthenticateResult>("AppUsers/Authenticate", new ApiAuthenticateRequest(){ Username = username, Password = password });
    }
}
