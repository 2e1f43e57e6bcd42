/*
 * Adds a Counted flag to a physical inventory line.
 */
using NORLALIO.Api.Models;

namespace NORLALIO.Core.ViewModels;

public class InventoryLineViewModel : ApiPhysInventory
{
    public bool Counted { get; set; }
}
