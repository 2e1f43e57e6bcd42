/*
 * A location, as a pair of its code and its name.
 */
namespace NORLALIO.Api.Models
{
    public class ApiLocation
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
