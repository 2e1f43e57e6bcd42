/*
 * Asks the API to print article labels. Every argument goes into the query string of a URL-only
 * POST, and the reply is reduced to its Success flag, which is false when no result comes back.
 */
using System.Net;
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class LabelService
{
    public static async Task<bool> PrintForArticle(string no, string description, int printer = 1, int copies = 1)
    {
        // Only description is URL-encoded. For example, no A1 and description "Red cap" give
        // no=A1&description=Red+cap&printer=1&copies=1 with the default printer and copies.
        var result = await NorlalioHttpClient.Post<ApiAuthenticateResult>($"Label/PrintForArticle?no={no}&description={WebUtility.UrlEncode(description)}&printer={printer}&copies={copies}");
        return result?.Success ?? false;
    }
    
    public static async Task<bool> PrintForArticleWithBarcode(string no, string barcode, int printer = 1, int copies = 1)
    {
        var result = await NorlalioHttpClient.Post<ApiAuthenticateResult>($"Label/PrintForArticleWithBarcode?no={no}&barcode={barcode}&printer={printer}&copies={copies}");
        return result?.Success ?? false;
    }
    
    public static async Task<bool> PrintForArticleWithAmount(string no, string amount, string description, int printer = 1, int copies = 1)
    {
        var result = await NorlalioHttpClient.Post<ApiAuthenticateResult>($"Label/PrintForArticleWithAmount?no={no}&amount={amount}&description={WebUtility.UrlEncode(description)}&printer={printer}&copies={copies}");
        return result?.Success ?? false;
    }
}
