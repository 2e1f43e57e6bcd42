/*
 * Base outcome shape, a success flag plus a message, inherited by the authentication result.
 */
namespace NORLALIO.Api.Models
{
    public class ApiResult
    {
        public bool Success { get; set; }

        public string ResultMessage { get; set; }
    }
}
