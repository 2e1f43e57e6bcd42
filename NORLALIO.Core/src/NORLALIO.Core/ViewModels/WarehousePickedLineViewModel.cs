/*
 * A pick line, plus a picked flag and a serial number.
 */
using NORLALIO.Api.Models;

namespace NORLALIO.Core.ViewModels;

public class WarehousePickedLineViewModel : ApiWhsePickSubformCombined
{
    public bool Picked { get; set; }
    public string SerialNumber { get; set; }
}
