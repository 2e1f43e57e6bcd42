/*
 * Describes a language by code and name, plus a numeric Windows language ID and its name.
 */
namespace NORLALIO.Api.Models
{
    public class ApiLanguage
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public int Windows_Language_ID { get; set; }

        public string Windows_Language_Name { get; set; }

    }
}
