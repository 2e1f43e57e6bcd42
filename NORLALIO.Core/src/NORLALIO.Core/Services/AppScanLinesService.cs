/*
 * Posts scan lines stamped with the stored scanner user, and reads the scan lines already recorded
 * for one receipt and item.
 */
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;
using Microsoft.Maui.Storage;

namespace NORLALIO.Core.Services;

public class AppScanLinesService
{
    public static async Task<ApiScanLine?> Post(ApiScanLine scanLine)
    {
        // A null or whitespace-only message becomes an empty string before sending. The caller's
        // object is changed in place, and so is the user name on the next line.
        if (string.IsNullOrWhiteSpace(scanLine.Message)) scanLine.Message = "";
        scanLine.NORLALIOUserNameScanner = await SecureStorage.Default.GetAsync("UserName");
        return await NorlalioHttpClient.Post<ApiScanLine>("AppScanLines", scanLine);
    }

    public static async Task<List<ApiScanLine>?> FindByReceiptAndItem(string Whse_Receipt_No, string Item_No)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiScanLine>(
            "AppScanLines/FindByReceiptAndItem?Whse_Receipt_No=" + Whse_Receipt_No + "&Item_No=" + Item_No);
    }
}
