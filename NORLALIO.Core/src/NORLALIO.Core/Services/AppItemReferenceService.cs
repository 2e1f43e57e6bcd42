/*
 * Looks up item references by a term sent as a URL path segment. It also posts a new reference and
 * returns the object the API sends back.
 */
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class AppItemReferenceService
{
    public static async Task<List<ApiItemReferences>?> FindItemNoByReference(string term)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiItemReferences>("AppItemReferences/FindItemByReference/" + term);
    }

    public static async Task<ApiItemReferences?> Post(ApiItemReferences itemRef)
    {
        return await NorlalioHttpClient.Post<ApiItemReferences>("AppItemReferences", itemRef);
    }
}
