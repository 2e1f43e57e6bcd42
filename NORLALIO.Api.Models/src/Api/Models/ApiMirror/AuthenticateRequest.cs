/*
 * Holds the username and password sent to authenticate, as plain strings.
 */
namespace NORLALIO.Api.Models
{
    public class ApiAuthenticateRequest
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
