/*
 * A pick line that pairs its take and place activity lines with the item card.
 */
namespace NORLALIO.Api.Models
{
    public class ApiWhsePickSubformCombined
    {
        public string No { get; set; }

        public ApiItemCard ItemCard { get; set; }

        public ApiWarehouseActivityLine Take { get; set; }

        public ApiWarehouseActivityLine Place { get; set; }
    }
}
