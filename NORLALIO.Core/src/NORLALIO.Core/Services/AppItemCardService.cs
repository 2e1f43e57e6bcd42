/*
 * Queries item cards from the API. Find and FindOnLocation limit the query to the location code
 * saved in SecureStorage under Location_Code, while Search ignores location.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NORLALIO.Api.Models;
using NORLALIO.Core.Api;
using Microsoft.Maui.Storage;

namespace NORLALIO.Core.Services;

public class AppItemCardService
{
    public static async Task<List<ApiItemCard>?> Find(string itemNo, string serial)
    {
        // GetAsync returns null when the key is absent, and a null value interpolates as an empty
        // locationCode.
        var location = await SecureStorage.Default.GetAsync("Location_Code");
        return await NorlalioHttpClient.GetMultipleAsync<ApiItemCard>($"AppItemCard/Find?itemNo={itemNo}&locationCode={location}&serial={serial}");
    }
    
    public static async Task<List<ApiItemCard>?> Search(string term)
    {
        // UrlEncode keeps spaces, & or = in a typed term inside the single term value instead of
        // splitting the query.
        return await NorlalioHttpClient.GetMultipleAsync<ApiItemCard>("AppItemCard/Search?term=" + WebUtility.UrlEncode(term));
    }

    public static async Task<List<ApiItemCard>?> FindOnLocation(string code)
    {
        var location = await SecureStorage.Default.GetAsync("Location_Code");
        return await NorlalioHttpClient.GetMultipleAsync<ApiItemCard>("AppItemCard/FindByLocation?location=" + location + "&code=" + code);
    }
}
