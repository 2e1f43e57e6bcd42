/*
 * Describes a bin by location and code, plus whether it is flagged empty.
 */
namespace NORLALIO.Api.Models
{
    public class ApiBinList
    {
        public string LocationCode { get; set; }

        public string Code { get; set; }

        public bool Empty { get; set; }
    }
}
