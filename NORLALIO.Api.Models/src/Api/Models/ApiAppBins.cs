/*
 * Carries one bin as a location code plus a bin code, with nothing else.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace NORLALIO.Api.Models
{
    public class ApiAppBins
    {
        public string LocationCode { get; set; }
        public string Code { get; set; }
    }
}
