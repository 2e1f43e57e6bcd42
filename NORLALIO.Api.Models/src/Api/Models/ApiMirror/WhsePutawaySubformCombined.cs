/*
 * A put-away line, held as its paired take and place activity lines.
 */
namespace NORLALIO.Api.Models
{
    public class ApiWhsePutawaySubformCombined
    {
        public ApiWarehouseActivityLine Take { get; set; }

        public ApiWarehouseActivityLine Place { get; set; }
    }
}
