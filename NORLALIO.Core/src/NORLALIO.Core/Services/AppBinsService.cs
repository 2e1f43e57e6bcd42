/*
 * Fetches one bins record by branch and location. The location argument is sent as the code query
 * parameter of the GET.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Api;

namespace NORLALIO.Core.Services;

public class AppBinsService
{
    public static async Task<ApiAppBins> FindByBranchAndLocation(string branch, string location)
    {
        return await NorlalioHttpClient.GetSingleAsync<ApiAppBins>("AppBins/FindByBranchAndCode?branch=" + branch + "&code=" +  location);
    }
}
