/*
 * Supports physical inventory counting. Journals lists a location's distinct journal batch names,
 * FindByLocationAndJournal loads that journal's lines, and Post sends one line back.
 */
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class AppPhysInventoryService
{
    public static async Task<List<string>?> Journals(string location)
    {
        return await NorlalioHttpClient.GetMultipleAsync<string>("AppPhysInventory/FindUniqueJournalBatchNames?location="+location);
    }
    
    public static async Task<List<ApiPhysInventory>?> FindByLocationAndJournal(string location, string journal)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiPhysInventory>("AppPhysInventory/FindByLocationAndJournal?location=" + location + "&journal=" + journal);
    }

    /// <summary>
    /// Lines mapped back from InventoryLineViewModel through AMProfile fit this parameter, because
    /// that view model derives from ApiPhysInventory.
    /// </summary>
    public static async Task<ApiPhysInventory?> Post(ApiPhysInventory apiInventory)
    {
        return await NorlalioHttpClient.Post<ApiPhysInventory>("AppPhysInventory", apiInventory);
    }
}
