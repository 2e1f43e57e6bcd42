/*
 * Reads reservation items. Search sends its term as the item number no, and
 * FindReservationForPoByItemNo adds a po value to the same kind of lookup.
 */
using System.Threading.Tasks;
using NORLALIO.Core.Api;
using NORLALIO.Api.Models;

namespace NORLALIO.Core.Services;

public class ReservationService
{
    public static async Task<List<ApiReservationItem>?> Search(string term)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiReservationItem>("ApiReservationItem/FindForItemNo?no=" + term);
    }
    
    public static async Task<List<ApiReservationItem>?> FindReservationForPoByItemNo(string no, string po)
    {
        return await NorlalioHttpClient.GetMultipleAsync<ApiReservationItem>("ApiReservationItem/FindReservationForPoByItemNo?no=" + no + "&po=" + po);
    }
}
