/*
 * Reads the warehouse picks assigned to a user, then the combined subform lines of one pick by its
 * number. AMProfile maps those lines to and from WarehousePickedLineViewModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class AppWarehousePicksService
{
    public static async Task<List<ApiWarehousePicks>?> AssignedForUser(string user)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiWarehousePicks>("AppWarehousePicks/AssignedForUser?user="+user);
    }
    
    public static async Task<List<ApiWhsePickSubformCombined>?> GetPickLinesByNo(string no)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiWhsePickSubformCombined>("AppWhsePickSubform/FindByNo?no="+no);
    }
}
