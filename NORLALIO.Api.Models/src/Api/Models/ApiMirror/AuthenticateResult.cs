/*
 * Extends the base outcome with a token, a language, a vendor number and a set of boolean
 * permission flags returned on authentication.
 */
namespace NORLALIO.Api.Models
{
    public class ApiAuthenticateResult : ApiResult
    {
        public string Token { get; set; }

        public string Language { get; set; }

        public string VendorNoUser { get; set; }

        public bool Status { get; set; }

        /// <summary>
        /// Ten numbered module flags, each defaulting to false when not assigned. This class does
        /// not define what they mean.
        /// </summary>
        public bool AppModule1 { get; set; }

        public bool AppModule2 { get; set; }

        public bool AppModule3 { get; set; }

        public bool AppModule4 { get; set; }

        public bool AppModule5 { get; set; }

        public bool AppModule6 { get; set; }

        public bool AppModule7 { get; set; }

        public bool AppModule8 { get; set; }

        public bool AppModule9 { get; set; }

        public bool AppModule10 { get; set; }

        public bool PostPhysInventoryAllowed { get; set; }
    }
}
