/*
 * Reads warehouse receipts in four ways: all of them, one by number, those of one location, or
 * those whose lines match a term within a location.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class WarehouseReceiptService
{
    public static async Task<List<ApiWarehouseReceipt>?> GetAll()
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiWarehouseReceipt>("AppWarehouseReceipt");
    }

    public static async Task<ApiWarehouseReceipt?> FindByNo(string no)
    {
        // The number is a path segment, so FindByNo("R1") requests AppWarehouseReceipt/R1 and
        // returns one receipt rather than a list.
        return await NorlalioHttpClient.GetSingleAsync<ApiWarehouseReceipt>("AppWarehouseReceipt/" + no);
    }

    public static async Task<List<ApiWarehouseReceipt>?> FindByLocationCode(string locationCode)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiWarehouseReceipt>("AppWarehouseReceipt/FindByLocationCode/" + locationCode);
    }

    public static async Task<List<ApiWarehouseReceipt>?> FindByTermAndLocationCode(string term, string locationCode)
    {
        // EscapeDataString encodes the term for a path segment, so "A/B 1" becomes A%2FB%201 and
        // its slash cannot split the route.
        return await NorlalioHttpClient.GetMultipleAsync<ApiWarehouseReceipt>("AppWarehouseReceipt/FindByTermInLine/" + Uri.EscapeDataString(term) + "?locationcode=" + locationCode);
    }
}
