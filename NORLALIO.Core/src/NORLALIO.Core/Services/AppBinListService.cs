/*
 * Fetches one bin-list record for a branch and code with a single GET, putting both values into
 * the query string.
 */
using NORLALIO.Api.Models;
using NORLALIO.Core.Api;

namespace NORLALIO.Core.Services;

public class AppBinListService
{
    public static async Task<ApiBinList> FindByBranchAndLocation(string branch, string code)
    {
        return await NorlalioHttpClient.GetSingleAsync<ApiBinList>("AppBinList/FindByBranchAndCode?branch=" + branch + "&code=" + code);
    }
}
