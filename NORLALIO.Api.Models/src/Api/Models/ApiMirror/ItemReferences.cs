/*
 * Pairs an item number and unit of measure with a reference type and number, plus two description
 * lines.
 */
namespace NORLALIO.Api.Models
{
    public class ApiItemReferences
    {
        public string ItemNo { get; set; }

        public string UnitOfMeasure { get; set; }

        public string ReferenceType { get; set; }

        public string ReferenceNo { get; set; }

        public string Description { get; set; }

        public string Description2 { get; set; }
    }
}
