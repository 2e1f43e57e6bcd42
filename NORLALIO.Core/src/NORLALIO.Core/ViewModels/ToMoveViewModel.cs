/*
 * Holds one stock move: the item card, the source and target locations, the picked serial and
 * amount, and the item's default bin.
 */
using NORLALIO.Api.Models;

namespace NORLALIO.Core.ViewModels;

public class ToMoveViewModel
{
    public ApiItemCard? ItemCard { get; set; }
    public string FromLocation { get; set; }
    public bool SerialNeeded { get; set; }
    public string PickedSerial { get; set; }
    public decimal AmountPicked { get; set; }
    public String ToLocation { get; set; }

    public string DefaultLocation
    {
        get
        {
            // This fixed text is returned when the item card, its bin contents, or a bin flagged
            // Default is missing. Otherwise the first Default bin's code is returned.
            string value = "niet bekend";
            if (ItemCard != null && ItemCard.ItemBinContents != null)
            {
                if (ItemCard.ItemBinContents.Any(x => x.Default))
                {
                    value = ItemCard.ItemBinContents.Find(x => x.Default).BinCode;
                }
            }

            return value;
        }
    }
}
