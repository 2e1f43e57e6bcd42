/*
 * Extends a put-away line with the moved count and with the serial and location scanned during the
 * move.
 */
using NORLALIO.Api.Models;

namespace NORLALIO.Core.ViewModels;

public class HandleWhsePutawaySubformViewModel : ApiWhsePutawaySubformCombined
{
    public int Moved { get; set; }
    public string ScannedSerialNumber { get; set; }
    public string ScannedLocation { get; set; }
}
