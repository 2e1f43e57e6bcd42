/*
 * Fetches all inbound put-away lines with no filter. AMProfile maps them to
 * HandleWhsePutawaySubformViewModel for handling.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class AppWhsePutawaySubformService
{
    public static async Task<List<ApiWhsePutawaySubformCombined>?> Inbound()
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiWhsePutawaySubformCombined>("AppWhsePutawaySubform/Inbound");
    }
}
