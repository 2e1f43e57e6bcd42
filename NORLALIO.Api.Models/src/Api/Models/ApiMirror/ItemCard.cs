/*
 * Describes an item with its bin contents and derives two values from them: whether serial
 * scanning applies and which bin is the default.
 */
using System.Collections.Generic;
using System.Linq;

namespace NORLALIO.Api.Models
{
    public class ApiItemCard
    {
        public string No { get; set; }
        public string Description { get; set; }
        public string BaseUnitOfMeasure { get; set; }
        public string VendorItemNo { get; set; }

        public string ItemTrackingCode { get; set; }

        public decimal Safety_Stock_Quantity { get; set; }

        public List<ApiItemBinContents> ItemBinContents { get; set; }

        public bool ScanSerial 
        { 
            get 
            {
                // A null tracking code gives false. Any code containing "sn" in any letter case,
                // such as "SNALL", gives true.
                return ItemTrackingCode?.ToLower().Contains("sn") == true;
            } 
        }

        public string DefaultLocation
        {
            get
            {
                // The result stays as this fixed text when the list is null or has no Default
                // entry. With several defaults, the BinCode of the first one wins.
                var defaultLocation = "niet bekend";

                if (ItemBinContents != null)
                {
                    if (ItemBinContents.Any(x => x.Default))
                    {
                        defaultLocation = ItemBinContents.Find(x => x.Default).BinCode;
                    }
                }

                return defaultLocation;
            }
        }
    }
}
