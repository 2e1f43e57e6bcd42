/*
 * Lists all locations with one parameterless GET.
 */
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class AppLocationservice
{
    public static async Task<List<ApiLocation>?> Locations()
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiLocation>("AppLocations");
    }
}
